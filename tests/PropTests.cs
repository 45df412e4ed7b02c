using UnityEngine;
using Xunit;

// Pools, the chasing enemy, and traffic props and wheels, through the example's
// scene; the pool and the props are made here, as the level's patterns (not here) would hold them.
public class PropTests
{
    static GameController Game { get { return GameController.Instance; } }

    // Pools.
    [Fact]
    public void APoolLendsFreeCopiesGrowsAndTakesThemBack()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        GameObject cone = Engine.NewPrefab("Cone");
        cone.SetActive(false);
        Pull pull = new GameObject("ConePool").AddComponent<Pull>();
        Play.SetField(pull, "prefab", cone);
        Play.SetField(pull, "pullInitialSize", 2);
        Engine.Step();
        Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<PullObject>(true), c => c.name.StartsWith("Cone")).Length);

        // The first free copy, then the next, then one more made.
        GameObject first = pull.GetAvailableObject();
        first.SetActive(true);
        GameObject second = pull.GetAvailableObject();
        second.SetActive(true);
        Assert.NotSame(first, second);
        pull.GetAvailableObject().SetActive(true);
        Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<PullObject>(), c => c.name.StartsWith("Cone")).Length);

        // Play takes every copy back.
        Play.Press("OnClickPlay");
        Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<PullObject>(), c => c.name.StartsWith("Cone")));

        // Back 2 s after leaving the cameras' view, or once the player is more than 5 past it.
        Transform bike = Game.GetPlayerController().transform;
        first.transform.position = bike.position + Vector3.forward * 50;
        first.SetActive(true);
        first.SendMessage("OnBecameInvisible");
        Engine.RunSeconds(1.9f);
        Assert.True(first.activeSelf);
        Engine.RunSeconds(0.2f);
        Assert.False(first.activeSelf);
        // Seen again, or taken back and lent again, within the 2 s: it stays.
        first.transform.position = bike.position + Vector3.forward * 50;
        first.SetActive(true);
        first.SendMessage("OnBecameInvisible");
        Engine.RunSeconds(1f);
        first.SendMessage("OnBecameVisible");
        Engine.RunSeconds(1.1f);
        Assert.True(first.activeSelf);
        first.SendMessage("OnBecameInvisible");
        Engine.RunSeconds(1f);
        first.SetActive(false);
        first.SetActive(true);
        Engine.RunSeconds(1.1f);
        Assert.True(first.activeSelf);
        second.transform.position = bike.position - Vector3.forward * 4.5f;
        second.SetActive(true);
        Engine.Step();
        Assert.True(second.activeSelf);
        Engine.RunSeconds(0.1f);
        Assert.False(second.activeSelf);

        // Save me and the game's end take every copy back too.
        first.transform.position = bike.position + Vector3.forward * 50;
        first.SetActive(true);
        Play.Die();
        Play.Press("OnClickGPSaveMe");
        Assert.False(first.activeSelf);
        first.SetActive(true);
        Play.Press("OnClickGPBack");
        Assert.False(first.activeSelf);
    }

    // The chasing enemy takes the player's lane copyMovementDelay s after the player left
    // its own, unless the player came back.
    [Fact]
    public void TheChasingEnemyFollowsBehindAndTakesThePlayersLaneLate()
    {
        Controller bike = RunTests.StartRun();
        ControllerEnemyFollow enemy = ShopCharacter.instance.GetEnemy().GetComponent<ControllerEnemyFollow>();
        Assert.True(enemy.enabled && enemy.GetComponent<FollowPlayerBehaviour>().enabled);
        Engine.RunSeconds(2f);
        Assert.Equal(bike.transform.position.z - enemy.followDistance, enemy.transform.position.z, 1);

        float delay = Play.GetField<float>(enemy.GetComponent<FollowPlayerBehaviour>(), "copyMovementDelay");
        Play.Key(KeyCode.LeftArrow);
        Engine.RunSeconds(delay - 0.1f);
        Assert.Equal(Game.GetMiddleLaneX(), enemy.transform.position.x);
        Engine.RunSeconds(1f);
        Assert.Equal(Game.GetLeftLaneX(), enemy.transform.position.x, 2);

        // The player comes back before the delay: the enemy stays.
        Play.Key(KeyCode.RightArrow);
        Engine.RunSeconds(0.2f);
        Play.Key(KeyCode.LeftArrow);
        Engine.RunSeconds(2f);
        Assert.Equal(Game.GetLeftLaneX(), enemy.transform.position.x, 2);

        Play.Press("OnClickGPBack");
        Assert.False(enemy.gameObject.activeSelf);
    }

    // A car crossing the road, cars in a tunnel, wheels and the second kind of prop.
    [Fact]
    public void TrafficPropsDriveOnlyInARunTurnAtTheRoadsEndsAndWheelsSpinNearThePlayer()
    {
        Play.Start();
        GameData.SaveTutorial(false);
        TunnelObj car = new GameObject("Car").AddComponent<TunnelObj>();
        car.transform.eulerAngles = new Vector3(0f, 90f, 0f);   // driving towards +x
        car.positiveDir = true;
        WheelRotation wheel = new GameObject("Wheel").AddComponent<WheelRotation>();
        wheel.EnableRotation();

        // No run: the car stands still; the wheel spins while there is no player.
        car.Enable();
        Vector3 eulers = wheel.transform.localEulerAngles;
        Engine.RunSeconds(1f);
        Assert.Equal(0f, car.transform.position.x);
        Assert.NotEqual(eulers, wheel.transform.localEulerAngles);

        // In a run it drives at a whole speed from 2 to 7, not while paused.
        Play.Press("OnClickPlay");
        float x = car.transform.position.x;
        Engine.RunSeconds(1f);
        float speed = car.transform.position.x - x;
        Assert.InRange(speed, 1.9f, 7.1f);
        Assert.Equal(Mathf.Round(speed), speed, 1);
        Play.Press("OnClickGPPause");
        x = car.transform.position.x;
        Engine.RunSeconds(1f);
        Assert.Equal(x, car.transform.position.x);
        Play.Press("OnClickGPResume");
        Engine.RunSeconds(Game.resumeTime + 0.1f);

        // Past 10 lane sizes it turns around; Disable stops it.
        float end = 10 * Game.GetSizeLaneX();
        car.transform.position = new Vector3(end + 0.1f, 0f, 0f);
        Engine.RunSeconds(1f);
        Assert.InRange(car.transform.position.x, end - 7.1f, end - 1.9f);
        car.Disable();
        x = car.transform.position.x;
        Engine.RunSeconds(1f);
        Assert.Equal(x, car.transform.position.x);

        // A wheel far from the player stands still.
        Transform player = Game.GetPlayerController().transform;
        wheel.transform.position = player.position + Vector3.forward * 40f;
        eulers = wheel.transform.localEulerAngles;
        Engine.Run(4);
        Assert.Equal(eulers, wheel.transform.localEulerAngles);

        // In a tunnel: shown, driving at 2 with its wheels backwards half of the times, hidden
        // otherwise. The second kind of prop shows and moves three times in four.
        int shown = 0, shown2 = 0;
        for (int i = 0; i < 40; i++)
        {
            TunnelObj tunnelCar = new GameObject("TunnelCar").AddComponent<TunnelObj>();
            tunnelCar.insideTunnel = true;
            MeshRenderer body = tunnelCar.gameObject.AddComponent<MeshRenderer>();
            GameObject tire = new GameObject("Tire");
            tire.transform.SetParent(tunnelCar.transform, false);
            WheelRotation tireWheel = tire.AddComponent<WheelRotation>();
            tunnelCar.transform.position = player.position + Vector3.forward * 10f;
            tunnelCar.Enable();
            GameObject prop = new GameObject("Prop");
            prop.SetActive(false);
            TunnelObj2 prop2 = prop.AddComponent<TunnelObj2>();
            prop2.model = new GameObject("Model");
            prop2.speed = 0.1f;
            prop.SetActive(true);
            prop2.Enable();
            float z = tunnelCar.transform.position.z;
            Engine.RunSeconds(0.5f);
            shown += body.enabled ? 1 : 0;
            Assert.Equal(body.enabled ? 1f : 0f, tunnelCar.transform.position.z - z, 1);
            Assert.Equal(body.enabled ? -1.5f : 1f, tireWheel.GetSpeed());
            shown2 += prop2.model.activeSelf ? 1 : 0;
            Assert.Equal(prop2.model.activeSelf, prop.transform.position.z != 0f);
            prop2.Disable();
            Assert.False(prop2.model.activeSelf);
            tunnelCar.Disable();
            z = tunnelCar.transform.position.z;
            eulers = tire.transform.localEulerAngles;
            Engine.Run(4);
            Assert.Equal(z, tunnelCar.transform.position.z);
            Assert.Equal(eulers, tire.transform.localEulerAngles);
        }
        Assert.InRange(shown, 12, 28);
        Assert.InRange(shown2, 24, 36);
    }
}
