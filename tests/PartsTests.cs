/*
 * Checks the car part behaviours on their own or in a played level: shared lift for flyers, hover
 * thrust, flappers driven by the gas button, plane key controls, wheel grounding with engine
 * sound, and terrain generation. Body makes a gravity-free rigidbody, joined or loose. Flyer makes
 * a level part that has a rigidbody, a joint and Fly. Thruster adds a particle child and sets
 * fixed strength, distance and layer mask values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : LevelTest
{
    static GameObject Body(string name, bool joined)
    {
        var body = new GameObject(name);
        body.AddComponent<Rigidbody2D>().gravityScale = 0;
        if (joined) body.AddComponent<FixedJoint2D>();
        return body;
    }

    static GameObject Flyer() { return Part(2, more: g => { g.AddComponent<Rigidbody2D>(); g.AddComponent<FixedJoint2D>(); g.AddComponent<Fly>(); }); }

    [Fact]
    public void FlyingPartsShareTheCarsLift()
    {
        // Starts ungrounded so the flyers lift. The car holds the two flyer cells and a tail part,
        // and flyCount counts both flyers.
        AllGrounded.allGrounded = false;
        Level(1, 4, Part(1), Flyer(), Part(3, more: g => g.AddComponent<tail>()));
        Play(1, 2, 2, 3);
        Host.RunSeconds(0.6f);
        var fly = Massive.carElements[1].GetComponent<Fly>();
        Assert.Equal(2, Massive.flyCount);
        Assert.Equal((50f, 130f), (fly.minForce, fly.maxForce));
        Assert.True(fly.GetComponent<Rigidbody2D>().velocity.y > 0);
        // Falling at 20 units per second lowers the max force from 130 to 128. Becoming grounded
        // restores 130 within one frame.
        fly.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -20);
        Host.RunFrames(2);
        Assert.Equal(128, fly.maxForce);
        AllGrounded.allGrounded = true;
        Host.Frame();
        Assert.Equal(130, fly.maxForce);
    }

    [Fact]
    public void UnjoinedFlyerDropsItsScriptAndWithoutTailTheForceIsFixed()
    {
        Level(1, 2, Part(1), Flyer());
        // A Fly on a body with no joint removes itself during play, and flyCount still counts only
        // the two car flyers.
        var loose = new GameObject("Loose");
        loose.AddComponent<Rigidbody2D>();
        loose.AddComponent<Fly>();
        Play(2, 2);
        Host.RunSeconds(0.6f);
        Assert.Null(loose.GetComponent<Fly>());
        Assert.Equal(2, Massive.flyCount);
        var fly = Massive.carElements[0].GetComponent<Fly>();
        // With no tail in the car, min and max force are both 50.
        Assert.Equal((50f, 50f), (fly.minForce, fly.maxForce));
    }

    static Thruster2D Thruster(float y, bool joined)
    {
        var body = Body("Thruster", joined);
        body.transform.position = new Vector3(0, y);
        new GameObject("Particles").AddComponent<ParticleSystem>().transform.SetParent(body.transform, false);
        var thruster = body.AddComponent<Thruster2D>();
        thruster.thrusterStrength = 100;
        thruster.thrusterDistance = 4;
        // The mask 1 << 8 selects layer 8, which the ground in the thruster test uses.
        thruster.layer = 1 << 8;
        return thruster;
    }

    [Fact]
    public void ThrusterPushesLessTheHigherItHovers()
    {
        // The flat ground sits on layer 8 at y = 0. The thrusters stand at heights 1 and 3, a
        // loose one at 1, and one at 30, which is past the distance of 4.
        new GameObject("Ground") { layer = 8 }.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-10, 0), new Vector2(10, 0) };
        var thrusters = new[] { Thruster(1, true), Thruster(3, true), Thruster(1, false), Thruster(30, true) };
        Host.RunSeconds(0.3f);
        var speeds = thrusters.Select(t => t.GetComponent<Rigidbody2D>().velocity.y).ToArray();
        // The speed ratio of 3 equals (4 − 1) / (4 − 3) for the joined thrusters at heights 1 and
        // 3.
        Assert.Equal(3, speeds[0] / speeds[1], 2);
        // Particle start speeds for thrusters 0, 2 and 3 are checked rounded to one decimal.
        Assert.Equal(new[] { 1.2f, 0.5f, 1f }, new[] { 0, 2, 3 }.Select(i => (float)System.Math.Round(thrusters[i].transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed, 1)));
        // The thruster at height 30 is out of range and gains no speed.
        Assert.Equal(0, speeds[3]);
        Assert.True(soundPlay.playHover);
    }

    [Fact]
    public void FlapperRunsWhileItsButtonIsHeld()
    {
        Level(1, 1, Part(1));
        // Only the left flag differs between flappers. The joined flag decides whether the body
        // gets a FixedJoint2D.
        mahatel Flapper(bool left, bool joined)
        {
            var body = Body("Flapper", joined);
            body.AddComponent<ConstantForce2D>();
            body.AddComponent<Animator>();
            var flapper = body.AddComponent<mahatel>();
            flapper.left = left;
            return flapper;
        }
        mahatel left = Flapper(true, true), right = Flapper(false, true), loose = Flapper(true, false);
        var gas = massive.PlayButtons.transform.Find("Gas").GetComponent<ClickScript>();
        gas.OnPointerDown(null);
        Host.RunFrames(2);
        Assert.True(left.GetComponent<ConstantForce2D>().enabled && left.GetComponent<Animator>().enabled);
        Assert.False(right.GetComponent<ConstantForce2D>().enabled);
        // The Unity object comparing as false means the unjoined flapper was destroyed.
        Assert.False(loose);
        gas.OnPointerUp(null);
        Host.Frame();
        // Releasing gas turns both the force and the animation off again.
        Assert.False(left.GetComponent<ConstantForce2D>().enabled || left.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void PlaneKeysPushTurnAndLift()
    {
        var plane = Body("Plane", false);
        plane.AddComponent<Plane>();
        var body = plane.GetComponent<Rigidbody2D>();
        // Each key is held for exactly one frame, then released for one frame.
        void Hold(KeyCode key)
        {
            Host.Press(key);
            Host.Frame();
            Host.Release(key);
            Host.Frame();
        }
        Hold(KeyCode.UpArrow);
        // Up pushes along +x only, and right gives a clockwise (negative) spin.
        Assert.True(body.velocity.x > 0 && body.velocity.y == 0);
        Hold(KeyCode.RightArrow);
        Assert.True(body.angularVelocity < 0);
        Hold(KeyCode.LeftArrow);
        // Left cancels that spin to within three decimals, and the plane has gained upward
        // velocity.
        Assert.Equal(0, body.angularVelocity, 3);
        Assert.True(body.velocity.y > 0);
    }

    [Fact]
    public void AnyGroundedWheelGroundsTheCarAndSetsTheEngineSound()
    {
        var buttons = new GameObject("PlayButtons");
        var sound = buttons.AddComponent<AudioSource>();
        // Wheels are tagged "vehicle" so that Search finds them.
        var wheels = Enumerable.Range(0, 2).Select(i => new GameObject("Wheel") { tag = "vehicle" }.AddComponent<Wheel>()).ToArray();
        buttons.AddComponent<AllGrounded>().Search();
        AllGrounded.volume = 0.5f;
        AllGrounded.pitch = 1.5f;
        // Contact on one wheel is enough to ground the car, and the static volume and pitch are
        // then copied to the audio source.
        wheels[1].SendMessage("OnCollisionEnter2D", new Collision2D());
        Host.Frame();
        Assert.True(AllGrounded.allGrounded);
        Assert.Equal((0.5f, 1.5f), (sound.volume, sound.pitch));
        wheels[1].SendMessage("OnCollisionExit2D", new Collision2D());
        Host.Frame();
        Assert.False(AllGrounded.allGrounded);
    }

    [Fact]
    public void TerrainIsBuiltOnEnableAndAfreshAfterDisable()
    {
        var terrain = new GameObject("Terrain");
        // Staying inactive while the components are set up means the terrain is built only when it
        // is enabled.
        terrain.SetActive(false);
        var line = terrain.AddComponent<Line>();
        line.lineRenderer = terrain.AddComponent<LineRenderer>();
        line.edgeCol = terrain.AddComponent<EdgeCollider2D>();
        terrain.AddComponent<Generator>().lengthOfLineRenderer = 25;
        terrain.GetComponent<Generator>().randomX = new Vector2(1, 1);
        terrain.SetActive(true);
        var first = line.edgeCol.points;
        Assert.Equal(25, first.Length);
        // The fourth point is at x 4 with height (cos 2 − 1) × 5. The gaps checked are 2 early on
        // and 1 near the end.
        Assert.Equal(new Vector2(4, (Mathf.Cos(2) - 1) * 5), first[3]);
        Assert.Equal(2, first[5].x - first[4].x, 3);
        Assert.Equal(1, first[23].x - first[22].x, 3);
        terrain.SetActive(false);
        terrain.SetActive(true);
        // Re-enabling rebuilds the line, but its first 20 points must match the first build.
        Assert.Equal(first.Take(20), line.edgeCol.points.Take(20));
    }
}
