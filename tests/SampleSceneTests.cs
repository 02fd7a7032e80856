/*
 * The sample scene scripts and the object pools.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test rebuilds or boots the scene through the GameTest helpers, drives it with host.Frames
/// and Do input commands, and then checks positions, components and pool counts.
/// </summary>
public class SampleSceneTests : GameTest
{
    /// <summary>
    /// Creates a bare GameObject at the given world position with one T component and returns the
    /// object, so callers can fetch that component or add more.
    /// </summary>
    private static GameObject Make<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// Only scene roots are searched, so children such as the Weapon parented under Player are
    /// never returned; matching is by exact name.
    /// </summary>
    private static GameObject[] Named(string name)
    {
        return Engine.Roots.Where(go => go.name == name).ToArray();
    }

    [Fact]
    public void Job20_MonstersWalkAndDieAfterFiveArrowsThatTheWeaponFiresOnSpace()
    {
        Engine.Reset();
        Make<MonsterPoint>("MonsterPoint", new Vector3(-3, 2, 0));
        host.Frames(0.1f);
        GameObject monster = Assert.Single(Named("Monster"));
        host.Frames(1);
        Assert.True(monster.transform.position.x > -3 + 4, "a monster walks right at its speed");
        host.Frames(4);
        Assert.Equal(2, Named("Monster").Length);
        GameObject turned = Named("Monster").Single(m => m != monster);
        // Rotating by 90 degrees about z turns the local right axis to world up, so the test
        // expects the monster to move along +y afterwards.
        turned.transform.Rotate(0, 0, 90);
        host.Frames(0.5f);
        Assert.True(turned.transform.position.y > 2 + 2, "a turned monster walks the way it faces");

        GameObject player = Make<PlayerMove>("Player", Vector3.zero);
        player.GetComponent<PlayerMove>().speed = 2;
        GameObject weapon = new GameObject("Weapon");
        weapon.transform.SetParent(player.transform);
        weapon.AddComponent<Weapon>();
        host.Frames(0.1f);
        // Space is held for a single 1/60 s frame, and the test expects exactly one Arrow from
        // that press.
        Do("key Space");
        host.Frames(1f / 60);
        Do("unkey Space");
        GameObject arrow = Assert.Single(Named("Arrow"));
        // The player is still at its default scale, so the arrow's pos is expected to be
        // Vector3.left.
        Assert.Equal(Vector3.left, arrow.GetComponent<Arrow>().pos);
        host.Frames(1);
        Assert.True(arrow.transform.position.x < -0.7f, "the arrow flies the way it was fired");

        Do("key D");
        host.Frames(0.5f);
        // With speed 2, half a second of D must carry the player past x = 0.9 and set localScale.x
        // to -1.
        Assert.True(player.transform.position.x > 0.9f && player.transform.localScale.x == -1, "PlayerMove walks and turns to face its way");
        Do("key Space");
        host.Frames(1f / 60);
        Arrow second = Named("Arrow").Select(go => go.GetComponent<Arrow>()).Single(a => a.gameObject != arrow);
        // After the flip, a new arrow is expected to take the facing direction Vector3.right and
        // to copy the player's -1 x scale.
        Assert.Equal(Vector3.right, second.pos);
        Assert.Equal(-1, second.transform.localScale.x);

        GameObject target = Named("Monster")[0];
        // The target is stopped so that every arrow spawned on its position reaches it.
        target.GetComponent<MonsterMove>().speed = 0;
        for (int hit = 1; hit <= 5; hit++)
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefab/Arrow")).transform.position = target.transform.position;
            host.Frames(0.05f);
            // Unity's bool conversion on an Object is false once it is destroyed, so the target
            // must survive hits 1 to 4 and be gone after the fifth.
            Assert.Equal(hit < 5, (bool)target);
        }
        NoExceptions();
    }

    [Fact]
    public void Job20_RandomisersCameraScrollFollowAndSpin()
    {
        Engine.Reset();
        GameObject colored = Make<SpriteRenderer>("Colored", Vector3.zero);
        RandomColor color = colored.AddComponent<RandomColor>();
        // A probability of zero and a single color make the RandomColor result fixed, so it can be
        // asserted exactly.
        color.invisibleProbability = 0;
        color.colors = new[] { new Color(1, 0, 0, 1) };
        GameObject spinner = Make<RandomRotation>("Spinner", Vector3.zero);
        spinner.GetComponent<RandomRotation>().randomize = false;
        GameObject sized = Make<RandomSize>("Sized", Vector3.zero);
        GameObject sprited = Make<SpriteRenderer>("Sprited", Vector3.zero);
        Sprite[] sprites = { Resources.Load<Sprite>("Image/A"), Resources.Load<Sprite>("Image/B") };
        sprited.AddComponent<RandomSprite>().sprites = sprites;
        Make<SpaceManager>("SpaceManager", Vector3.zero);
        Camera.main.gameObject.AddComponent<CameraMovement>();
        GameObject image = Make<PlayerImageRos>("Image", Vector3.zero);
        image.GetComponent<PlayerImageRos>().ros = new Vector3(0, 0, 1);

        host.Frames(1);
        Assert.Equal(new Color(1, 0, 0, 1), colored.GetComponent<SpriteRenderer>().color);
        // With randomize off, one second of spin is expected to land near 35 degrees.
        Assert.InRange(spinner.transform.localEulerAngles.z, 34, 36);
        Assert.InRange(sized.transform.localScale.x, 1, 3);
        // RandomSize must scale x and y by the same factor, within 1 to 3.
        Assert.Equal(sized.transform.localScale.x, sized.transform.localScale.y);
        Assert.Contains(sprited.GetComponent<SpriteRenderer>().sprite, sprites);
        Assert.True(Camera.main.transform.position.x > 0.05f, "CameraMovement scrolls the camera left to right");
        // A ros of (0, 0, 1) is expected to turn the image by about 10 degrees per second.
        Assert.InRange(image.transform.localEulerAngles.z, 9.5f, 10.5f);
        // The direction is changed during the run, so CameraMovement must read it again after it
        // has started.
        SpaceManager.instance.scrollDirection = ScrollDirection.DownToUp;
        host.Frames(1);
        Assert.True(Camera.main.transform.position.y > 1, "a later scroll direction is kept");

        // CameraMovement is removed first so that its scrolling does not move the camera while
        // FollowCamera is being checked.
        Object.Destroy(Camera.main.GetComponent<CameraMovement>());
        GameObject player = Make<PlayerMove>("Player", new Vector3(4, -2, 0));
        Camera.main.GetComponent<FollowCamera>().playerGo = player;
        host.Frames(0.1f);
        // The FollowCamera already on the main camera is expected to copy the player's x and y and
        // keep a z of -10.
        Assert.Equal(new Vector3(4, -2, -10), Camera.main.transform.position);
        NoExceptions();
    }

    [Fact]
    public void Job21_PoolsHandOutAndTakeBackObjects()
    {
        BootToMenu();
        SimpleObjectPool<GameObject> pool = SingleMono<PoolMgr>.Instance.m_GroundPool;
        // After boot the ground pool is expected to hold no cached objects, so the first Allocate
        // creates one.
        Assert.Equal(0, pool.CurCount);
        GameObject first = pool.Allocate();
        Assert.True(first.activeSelf);
        // Recycling deactivates the object and caches it, so the next Allocate hands back the same
        // instance.
        pool.Recyle(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Allocate());

        pool.Recyle(first);
        pool.Recyle(first);
        // Recycling the same object twice still leaves one cached entry, so duplicates must not be
        // stored.
        Assert.Equal(1, pool.CurCount);
        List<GameObject> many = pool.Allocate(3);
        // Allocate(3) is expected to use the cached object first and create two more distinct
        // ones, which empties the cache.
        Assert.Same(first, many[0]);
        Assert.Equal(3, many.Distinct().Count());
        Assert.Equal(0, pool.CurCount);
    }
}
