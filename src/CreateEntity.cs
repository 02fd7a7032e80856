/*
 * Holds parallel lists of positions and names for a saved map layout.
 */
using System.Collections.Generic;

public class CreateEntity
{
    public List<string> posList;
    public List<string> nameList;
}
