using System.Linq;
using AlleTro;
using UnityEngine;
using Xunit;

// Bombs, dropped by the scene's bosses or a BombThrower.
public class BombTests
{
    /// <summary>
    /// A Controller subclass with nothing of its own; the second test expects a bomb dropped on it
    /// to stay intact and its body to stay kinematic.
    /// </summary>
    class Scooter : Controller { }

    /// <summary>
    /// Looked up through GameController on each read, so it follows whichever controller the game
    /// holds at that moment.
    /// </summary>
    static Controller Player => GameController.Instance.GetPlayerController();

    [Fact]
    public void ABossBombFallsOnTheRoadThrowsThePlayerAndComesBackIntact()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        Play.Press("OnClickPlay");
        BossTests.RunUntil(() => Bridge.Requests.Contains("logEventGoogleAnalytics Game Level1_Boss Start1stTime"), 40f);
        Bomb bomb = BossManager.Instance.SelectedBoss.GetComponentInChildren<Bomb>();
        MeshRenderer shadow = bomb.transform.Find("Shadow").GetComponent<MeshRenderer>();

        // Dropped straight down at 1 + the game's speed a second, set on the ground from 0.7.
        BossTests.RunUntil(() => bomb.transform.parent == null, 3f, false);
        // At 11 a second the fall is 0.22 over one 0.02 s frame; x must not change, and the shadow
        // stays off while falling.
        Vector3 dropped = bomb.transform.position;
        Engine.Step();
        Assert.Equal(dropped.y - 11f * Engine.FrameTime, bomb.transform.position.y, 3);
        Assert.Equal(dropped.x, bomb.transform.position.x);
        Assert.False(shadow.enabled);
        // Once y is at or below 0.7 the next step sets it to exactly 0, and the shadow comes on
        // one frame after that.
        BossTests.RunUntil(() => bomb.transform.position.y <= 0.7f, 1f, false);
        Engine.Step();
        Assert.Equal(0f, bomb.transform.position.y);
        Engine.Step();
        Assert.True(shadow.enabled);

        // The player rides into it in its lane: thrown and dead; the bomb explodes.
        for (int i = 0; i < 2 && Mathf.Abs(Player.GetPositionStand().CentralLanePosition - bomb.transform.position.x) > 1.25f; i++)
            Play.Key(Player.transform.position.x < bomb.transform.position.x ? KeyCode.RightArrow : KeyCode.LeftArrow);
        // The loop above presses at most two arrow keys toward the bomb, stopping once the lane
        // centre is within 1.25 of its x, half the 2.5 lane spacing RunUntil uses.
        Rigidbody body = Player.GetComponent<Rigidbody>();
        BossTests.RunUntil(() => GameAttribute.gameAttribute.life == 0, 3f, false);
        // Thrown: the body leaves kinematic control with a spin at once, and its upward velocity
        // shows one step later.
        Assert.False(body.isKinematic);
        Assert.NotEqual(Vector3.zero, body.angularVelocity);
        Engine.Step();
        Assert.True(body.velocity.y > 0f);
        AssertExploded(bomb, true);
        Assert.True(SoundManager.Instance.explosion.isPlaying);

        // After the save me the boss comes back and takes the same bomb from its pool, intact.
        Play.Press("OnClickGPSaveMe");
        // The save me hides the bomb at once; seeing this same instance active again within 30 s
        // shows it was reused from the pool.
        Assert.False(bomb.gameObject.activeSelf);
        BossTests.RunUntil(() => bomb.gameObject.activeSelf, 30f);
        AssertExploded(bomb, false);
    }

    // Rule: only the exact types are hit; a shield or an impulse leaves only the effects.
    [Fact]
    public void ABombHitsOnlyTheExactTypesAndAShieldOrImpulseTakesThePlayersHit()
    {
        Play.Start();
        Play.Press("OnClickPlay");
        Engine.RunSeconds(3f);
        // Read once, so all three drops land 30 ahead of the same point.
        float z = Player.transform.position.z;

        GameObject scooter = Vehicle<Scooter>(new Vector3(-2.5f, 0f, z + 30f));
        Bomb missed = Play.Drop(scooter.transform.position);
        GameObject traffic = Vehicle<ControllerEnemyRandom>(new Vector3(2.5f, 0f, z + 30f));
        Bomb pushed = Play.Drop(traffic.transform.position);
        ControllerEnemyFollow chaser = ShopCharacter.instance.enemyFollow.GetComponent<ControllerEnemyFollow>();
        // The chasing enemy rides 5 behind the player, where the pool takes bombs back: just ahead of it.
        Play.Drop(chaser.transform.position + Vector3.forward);
        // One step resolves all three drops: the scooter is missed, the random traffic car is
        // thrown, and the chasing enemy is disabled.
        Engine.Step();
        AssertExploded(missed, false);
        Assert.True(scooter.GetComponent<Rigidbody>().isKinematic);
        AssertExploded(pushed, true);
        Assert.False(traffic.GetComponent<Rigidbody>().isKinematic);
        Engine.Step();
        Assert.True(traffic.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.False(chaser.enabled);

        // The shield takes the hit and is used up; the impulse below also explodes its bomb but
        // leaves life at 1 and the body kinematic.
        Player.Shield();
        Bomb shielded = Play.Drop(Player.transform.position + Vector3.forward * 0.5f);
        Engine.Step();
        AssertExploded(shielded, true);
        Assert.False(Player.IsShieldActive());
        Player.Impulse();
        Bomb impulsed = Play.Drop(Player.transform.position + Vector3.forward * 0.5f);
        Engine.Step();
        AssertExploded(impulsed, true);
        Assert.Equal(1, GameAttribute.gameAttribute.life);
        Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
    }

    // BombThrower drops a pooled bomb at its launch position; the barrel's ground hit (an animation
    // event) plays its sound and leaves its particle where it landed; no boss on, no shadow.
    [Fact]
    public void ABombThrowerDropsAPooledBombThatLeavesItsParticleWhereItLands()
    {
        Play.Start();
        Play.Press("OnClickPlay");
        GameObject thrower = new GameObject("Thrower");
        Pull pull = thrower.AddComponent<Pull>();
        // Copies the prefab from the scene's first Pull, so this pool makes the same bombs.
        Play.SetField(pull, "prefab", Play.GetField(Object.FindObjectsOfType<Pull>()[0], "prefab"));
        Transform launch = new GameObject("Launch").transform;
        launch.SetParent(thrower.transform);
        launch.position = new Vector3(2.5f, 0f, Player.transform.position.z + 40f);
        Play.SetField(thrower.AddComponent<BombThrower>(), "launchPosition", launch);
        // Lets the new components get Awake and Start before LaunchBomb is called.
        Engine.Step();

        thrower.GetComponent<BombThrower>().LaunchBomb();
        Bomb bomb = Object.FindObjectsOfType<Bomb>().Single();
        Assert.Equal(launch.position, bomb.transform.position);
        Assert.Null(bomb.transform.parent);
        GameObject particle = bomb.transform.Find("HitGroundParticle").gameObject;
        bomb.gameObject.SendMessage("OnBarrelHitGround");
        Assert.Equal(1, SoundManager.Instance.bombHitGround.PlayCount);
        Assert.True(particle.activeSelf);
        // Moving the bomb shows the particle stays where it landed instead of following it.
        bomb.transform.position += Vector3.forward * 5f;
        Engine.Step();
        Assert.Equal(launch.position + Vector3.forward * 0.1f, particle.transform.position);
        Assert.False(bomb.transform.Find("Shadow").GetComponent<MeshRenderer>().enabled);
    }

    static GameObject Vehicle<T>(Vector3 at) where T : Controller
    {
        GameObject vehicle = new GameObject(typeof(T).Name);
        vehicle.transform.position = at;
        vehicle.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
        vehicle.AddComponent<Rigidbody>().isKinematic = true;
        vehicle.AddComponent<T>();
        return vehicle;
    }

    /// <summary>
    /// An exploded bomb has its model and collider off and both explosion children on; an intact
    /// one has the reverse.
    /// </summary>
    static void AssertExploded(Bomb bomb, bool exploded)
    {
        Assert.Equal(!exploded, bomb.model.activeSelf);
        Assert.Equal(!exploded, bomb.GetComponent<Collider>().enabled);
        Assert.Equal(exploded, bomb.transform.Find("Explossion").gameObject.activeSelf);
        Assert.Equal(exploded, bomb.transform.Find("GroundExplossion").gameObject.activeSelf);
    }
}
