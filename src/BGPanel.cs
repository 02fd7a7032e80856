/*
 * Adds nothing to BasePanel, so it has only the shared panel behaviour.
 */
using UnityEngine;

public class BGPanel : BasePanel
{
}
