/*
 * Drives the pool table scene by calling the cue's drag and release handlers as the UI would and
 * stepping frames. It then checks positions, velocities, guide lines, ghost colours, sounds and
 * Photon RPCs. Table builds the scene, optionally inside a Photon room; Aim turns the cue toward a
 * point; Shoot applies a power and releases. Clean restores the cue and turn statics before and
 * after every test. Further tests cover pocket markers, camera image effects and a text gradient.
 */
using System;
using System.Linq;
using System.Reflection;
using CaltaTia;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TableTests : GameTest, IDisposable
{
    /// <summary>
    /// Set by Table for the test that calls it.
    /// </summary>
    PhysicsEngine engine; BaseGameManager gm; BallBehaviour bb; CueRotation rot; CueControls power; BallRigid white, b1, b9, b8;

    // The table's statics outlive the engine's reset: fresh for each test and left so for other classes.
    public TableTests() => Clean();
    void IDisposable.Dispose() { Dispose(); Clean(); }

    static void Clean()
    {
        // Cue angle, cue power and side to play go back to 0, no shot is firing and the cue is
        // enabled.
        CueRotation.angle = BaseGameManager.Cue_Power = Billiard.SideToPlay = 0;
        BaseGameManager.fireAction = false;
        BaseGameManager.isCueEnable = true;
    }

    static BallRigid Ball(string name, float x, float z, int id, BallType type)
    {
        var go = new GameObject(name);
        // The object stays inactive while its components are added. In Unity, BallRigid's Awake
        // and OnEnable then run only on activation, after its info and clips are set.
        go.SetActive(false);
        go.tag = "Ball";
        // Every ball rests at height 0.73. The foul test expects the white back at exactly (0,
        // 0.73, -2).
        go.transform.position = new Vector3(x, 0.73f, z);
        var r = go.AddComponent<BallRigid>();
        r.info = new BallInfo { ID = id, Type = type };
        r.BallToBall = new AudioClip { name = "ball" };
        r.BallToWall = new AudioClip { name = "wall" };
        r.BallToPocket = new AudioClip { name = "pocket" };
        go.AddComponent<BallDrag>(); go.AddComponent<AudioSource>(); go.AddComponent<PhotonView>();
        go.SetActive(true);
        return r;
    }

    static GameObject Line(GameObject g)
    {
        // Drawn and the pocket test read the SpriteRenderer on child 0 of each object built this
        // way.
        new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(g.transform);
        return g;
    }

    // The game scene: shadow, white ball, table, three object balls, the cue and its controls; online: in a Photon room.
    void Table(bool online = false)
    {
        if (online)
        {
            // Connecting and creating room "t" come first, so the components built next start
            // inside a room.
            PhotonNetwork.ConnectUsingSettings();
            EngineHost.Settle();
            PhotonNetwork.CreateRoom("t", null);
            EngineHost.Settle();
        }
        new GameObject("circle-shadow");
        white = Ball("white", 0, -2, 0, BallType.None);
        // The white is made before the engine because the engine's Billiard is given it as
        // WhiteBall at build time.
        engine = SceneBuilder.Build<PhysicsEngine>(e => e.gameObject.AddComponent<Billiard>().WhiteBall = white, "Table");
        b1 = Ball("ball1", 8, 3.5f, 1, BallType.Solid);
        b9 = Ball("ball9", -8, -4, 9, BallType.Stripe);
        b8 = Ball("ball8", -9, 3, 8, BallType.Black);
        bb = SceneBuilder.Build<BallBehaviour>(b =>
        {
            // Sprite children on the stick and the three lines let their lengths and sprites be
            // read.
            foreach (var g in new[] { b.Stick, b.whiteLine, b.otherLine, b.DirectionLine }) Line(g);
            b.Clone.AddComponent<MeshRenderer>();
            b.gameObject.AddComponent<PhotonView>();
        });
        gm = SceneBuilder.Build<BaseGameManager>();
        rot = SceneBuilder.Build<CueRotation>();
        power = SceneBuilder.Build<CueControls>();
        // One frame, so each component's Start has run before the test acts.
        EngineHost.Frame();
    }

    // Turns the cue to point at the ball (or point) and returns the way it points.
    Vector3 Aim(Vector3 at)
    {
        Vector3 d = at - white.transform.position;
        d.y = 0;
        // Atan2(x, z) is the heading from +z in degrees. Subtracting white.angle gives the turn to
        // drag, and +720 then % 360 keeps it within [0, 360). For example, from the white at (0,
        // -2) the 1 at (8, 3.5) lies near 55.5°; with white.angle 90 the drag is (55.5 - 90 + 720)
        // % 360 = 325.5.
        rot.OnDrag(((float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg - white.angle + 720) % 360);
        return d.normalized;
    }

    void Shoot(float p)
    {
        power.OnDrag(p);
        power.OnRelease();
    }

    /// <summary>
    /// The tolerance applies to the full 3D distance.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.02f) => Assert.True((want - got).magnitude < tol, $"{want} != {got}");
    static void Flat(Vector3 want, Vector3 got) => Near(new Vector3(want.x, 0, want.z), new Vector3(got.x, 0, got.z));
    /// <summary>
    /// Checks a guide line: its centre in the table plane, its forward direction and its sprite
    /// width as its length, to two decimals.
    /// </summary>
    static void Drawn(GameObject g, Vector3 mid, Vector3 way, float len)
    {
        Flat(mid, g.transform.position);
        Near(way, g.transform.rotation * Vector3.forward);
        Assert.Equal(len, g.transform.GetChild(0).GetComponent<SpriteRenderer>().size.x, 2);
    }
    Color Ghost => bb.Clone.GetComponent<MeshRenderer>().material.color;
    /// <summary>
    /// Invokes methods by reflection, private ones included, such as the Photon RPC handlers.
    /// </summary>
    static object Call(Component c, string m, params object[] a) =>
        c.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(c, a);
    /// <summary>
    /// Each distinct sound as source:clip:volume, for example "white:ball:1".
    /// </summary>
    static string[] Sounds() => AudioSource.Played.Select(p => $"{p.source.name}:{p.clip.name}:{p.volume}").Distinct().ToArray();

    [Fact]
    public void DraggingAimsTheCueAtTheFirstBallAndReleasingFiresTheWhiteAndTellsTheOpponent()
    {
        Table(true);
        Vector3 dir = Aim(b1.transform.position);
        Near(dir, bb.Stick.transform.rotation * Vector3.forward);
        Assert.Same(b1, engine.TargetBall);
        // The ghost sits 2 back from the 1's centre along the aim, where the white would touch it.
        // It is white because the 1 may be hit first here.
        Flat(b1.transform.position - dir * 2, bb.Clone.transform.position);
        Assert.Equal(Color.white, Ghost);
        power.OnDrag(5);
        // Power 5 draws the stick 2.5 behind the white.
        Flat(white.transform.position - dir * 2.5f, bb.Stick.transform.position);
        // Cleared so only the RPCs sent by the release are counted.
        PhotonServer.Rpcs.Clear();
        power.OnRelease();
        Assert.False(bb.Stick.activeSelf || bb.Clone.activeSelf || power.gameObject.activeSelf);
        EngineHost.Frame();
        // (cue power 0 + MinForce 1 + power 5) * 3 on the break, over the ball's mass 0.5
        Near(dir * 36, white.Velocity, 0.05f);
        var cue = PhotonServer.Rpcs.Where(r => r.Method != "UpdateBall").ToList();
        // The release sends two UpdateUserInput calls and one DisableVisualOpponent to the other
        // players. The first carries the aim direction and false.
        Assert.Equal(new[] { "UpdateUserInput", "UpdateUserInput", "DisableVisualOpponent" }, cue.Select(r => r.Method));
        Assert.All(cue, r => Assert.Equal(RpcTarget.Others, r.Target));
        Near(dir, (Vector3)cue[0].Args[0]);
        Assert.Equal(false, cue[0].Args[1]);
        Assert.Empty(EngineHost.Errors);
        // Left while the balls run, a new table starts with its cue enabled.
        EngineHost.Reset();
        Table();
        float angle = white.angle;
        rot.OnDrag(30);
        Shoot(3);
        EngineHost.Frame();
        // Offline, the 30-degree drag turns the white by exactly 30.
        Assert.Equal(angle + 30, white.angle, 3);
        Assert.NotEqual(Vector3.zero, white.Velocity);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABreakShotPocketsTheBallItHitsAndAPocketedWhiteComesBackWithAFoul()
    {
        // With sound on, every expected sound plays at volume 1.
        SecurePlayerPrefs.SetInt("SOUND_ON", 1);
        Table();
        Aim(b1.transform.position);
        Shoot(5);
        // Steps until the shot has finished, for up to 30 seconds.
        EngineHost.RunUntil(() => !engine.Shooting, 30);
        Assert.True(b1.pocket);
        Assert.Equal(new[] { b1 }, Billiard.Instance.BallInHoles);
        Assert.Equal(new[] { "white:ball:1", "ball1:pocket:1" }, Sounds());
        // A clean break that pockets the 1 leaves no foul and no hand, and the cue and controls
        // return.
        Assert.False(Billiard.IsBreaking || Billiard.Foul || bb.Hand.activeSelf);
        Assert.True(bb.Stick.activeSelf && power.gameObject.activeSelf);
        // Into the middle pocket of the far long edge
        Aim(new Vector3(-0.1f, 0, Billiard.MaxZ));
        Shoot(5);
        EngineHost.RunUntil(() => !engine.Shooting, 30);
        Assert.True(Billiard.Foul && bb.Hand.activeSelf);
        Assert.False(white.pocket);
        // The pocketed white goes back to (0, 0.73, -2) and is not added to BallInHoles. The hand
        // appears above and beside it at (0.5, 2, -2).
        Assert.Equal(new Vector3(0, 0.73f, -2), white.transform.position);
        Near(new Vector3(0.5f, 2, -2), bb.Hand.transform.position);
        Assert.Equal(new[] { b1 }, Billiard.Instance.BallInHoles);
        // The next, clean shot takes the hand away.
        Aim(white.transform.position + new Vector3(1, 0, 0));
        Shoot(3);
        EngineHost.RunUntil(() => !engine.Shooting, 30);
        Assert.False(Billiard.Foul || bb.Hand.activeSelf);
        Assert.Empty(EngineHost.Errors);
        // A foul on the break gives side 1 no hand.
        Billiard.IsBreaking = Billiard.Foul = true;
        Billiard.SideToPlay = 1;
        BaseGameManager.ShowController();
        Assert.False(bb.Hand.activeSelf);
    }

    [Fact]
    public void PocketCallShowsEveryMarkerAChoiceHidesTheOthersAndTheyBlink()
    {
        // Six markers, p0 to p5, each with a sprite child whose sprite name shows the blink frame.
        var pc = SceneBuilder.Build<PocketContainer>(p => p.pocket = Enumerable.Range(0, 6).Select(i => Line(new GameObject("p" + i))).ToArray());
        string Shown() => string.Join(" ", pc.pocket.Where(g => g.activeSelf).Select(g => g.name + ":" + g.GetComponentInChildren<SpriteRenderer>().sprite.name));
        EngineHost.Frame();
        Assert.Equal("", Shown());
        // Calling shows all six on circle_1, and 0.3 s later they all switch to circle_2.
        BaseGameManager.CallOnPocket();
        Assert.Equal("p0:circle_1 p1:circle_1 p2:circle_1 p3:circle_1 p4:circle_1 p5:circle_1", Shown());
        EngineHost.Run(0.3f);
        Assert.Equal("p0:circle_2 p1:circle_2 p2:circle_2 p3:circle_2 p4:circle_2 p5:circle_2", Shown());
        // Choosing p3 hides the other five, while p3 goes on blinking.
        BaseGameManager.SelectPocket("p3");
        Assert.Equal("p3:circle_2", Shown());
        EngineHost.Run(0.3f);
        Assert.Equal("p3:circle_1", Shown());
        BaseGameManager.RemoveCallOnPocket();
        Assert.Equal("", Shown());
        Assert.Empty(EngineHost.Errors);
    }

    static T Effect<T>(Action<T> setup = null) where T : ImageEffectBase
    {
        // A camera named Main Camera, a shader the test can mark unsupported, and one frame so the
        // effect's start-up checks have run before it is returned.
        var go = new GameObject("Main Camera");
        go.AddComponent<Camera>();
        var e = go.AddComponent<T>();
        e.shader = new Shader();
        setup?.Invoke(e);
        EngineHost.Frame();
        return e;
    }

    // Renders a frame through the effect as the camera does; returns the material of its blit.
    static Material Render(ImageEffectBase e)
    {
        RenderTexture src = new RenderTexture(), dst = new RenderTexture();
        // Cleared first, so Single proves the render made exactly one blit, from the given source
        // to the given destination.
        Graphics.Blits.Clear();
        Call(e, "OnRenderImage", src, dst);
        var b = Graphics.Blits.Single();
        Assert.True(b.source == src && b.destination == dst);
        return b.material;
    }

    [Fact]
    public void ImageEffectsSetTheirShaderValuesAndBlitTheFrame()
    {
        var ramp = new Texture();
        var gray = Render(Effect<GrayscaleEffect>(g => { g.textureRamp = ramp; g.rampOffset = 0.25f; }));
        Assert.Same(ramp, gray.Values["_RampTex"]);
        Assert.Equal(0.25f, gray.Values["_RampOffset"]);
        var twirl = Render(Effect<TwirlEffect>(t => t.angle = 90)).Values;
        // The twirl's 90 degrees arrive as π/2 radians, with centre (0.5, 0.5) and radius 0.3.
        Assert.Equal((new Vector4(0.5f, 0.5f, 0.3f, 0.3f), Mathf.PI / 2), ((Vector4)twirl["_CenterRadius"], (float)twirl["_Angle"]));
        var vortex = Render(Effect<VortexEffect>(v => v.center = new Vector2(0.2f, 0.7f))).Values;
        // The vortex keeps the given centre, has radius 0.4 and sends 50 degrees as radians.
        Assert.Equal(new Vector4(0.2f, 0.7f, 0.4f, 0.4f), vortex["_CenterRadius"]);
        Assert.Equal(50 * Mathf.Deg2Rad, vortex["_Angle"]);
        var sepia = Effect<SepiaToneEffect>();
        Assert.True(sepia.enabled);
        // Sepia blits the frame without setting any values.
        Assert.Empty(Render(sepia).Values);
    }

    [Fact]
    public void TextGradientRunsFromTheSecondColourToTheFirstAndIsRebuiltEachFrame()
    {
        var text = SceneBuilder.Build<Text>(t => t.text = "Hi");
        var g = text.gameObject.AddComponent<UITextGradient>();
        g.m_color1 = Color.red;
        g.m_color2 = new Color(0, 0, 1);
        text.gameObject.AddComponent<SetDirty>().m_graphic = text;
        string Colors() => string.Join(" ", text.LastMesh.Select(v => $"{v.color.r},{v.color.g},{v.color.b}"));
        EngineHost.Frame();
        // "Hi" gives two quads of four vertices each. Every quad runs second, first, first, second
        // colour, so blue sits at its ends and red between.
        Assert.Equal("0,0,255 255,0,0 255,0,0 0,0,255 0,0,255 255,0,0 255,0,0 0,0,255", Colors());
        g.m_color1 = new Color(0, 1, 0);
        // With SetDirty pointed at the text, the next frame's mesh already has the new first
        // colour.
        EngineHost.Frame();
        Assert.Equal("0,0,255 0,255,0 0,255,0 0,0,255 0,0,255 0,255,0 0,255,0 0,0,255", Colors());
    }

    [Fact]
    public void TheGhostTurnsRedOnABallThePlayerMayNotHitFirstAndStopsAtAnEmptyEdge()
    {
        Table();
        float Guide() => bb.otherLine.transform.GetChild(0).GetComponent<SpriteRenderer>().size.x;
        string Hit(BallRigid b)
        {
            Aim(b.transform.position);
            Assert.Same(b, engine.TargetBall);
            return (Ghost.Equals(Color.red) ? "red " : "white ") + Math.Round(Guide(), 2);
        }
        // A cut: the 1's guide runs from the ghost through its centre, the white's at right angles, onward.
        Vector3 d = Aim(b1.transform.position + Vector3.forward), t = bb.Clone.transform.position, c = b1.transform.position;
        t.y = c.y;
        // The ghost's centre is 2 from the 1's centre, the distance at which the two balls touch.
        Assert.Equal(2, (c - t).magnitude, 2);
        // n points from the ghost to the 1, the way the 1 leaves. w is the aim with its n part
        // removed, the way the white glances off.
        Vector3 n = (c - t).normalized, w = (d - n * Vector3.Dot(d, n)).normalized;
        // The 1's guide runs from 0.5 to 3 along n, so its centre is at 1.75 and its length 2.5.
        // The white's runs from 0.2 to 1.0 along w, so its centre is at 0.6 and its length 0.8.
        Drawn(bb.otherLine, t + n * 1.75f, n, 2.5f);
        Drawn(bb.whiteLine, t + w * 0.6f, w, 0.8f);
        Near(t, engine.WhiteBallhitPoint);
        Assert.Equal(c, engine.FirstTragetBall);
        // The trajectory check hits midway between the ghost and the 1's centre, where the balls
        // touch.
        Billiard.Instance.CheckTrajectory(white.transform.position, d, 1, white.gameObject, out var hit, out _, out _, out _, out _, Billiard.CheckType.Both, 1);
        Near((t + c) / 2, hit);
        // No group yet: only the black is wrong; the guide runs from 0.5 to (cue aim 0 + 3) radii.
        Assert.Equal(new[] { "white 2.5", "white 2.5", "red 0" }, new[] { Hit(b1), Hit(b9), Hit(b8) });
        // With solids as side 0's group, the stripe 9 also turns red and its guide drops to 0.
        Billiard.Instance.PlayerBallType[0] = BallType.Solid;
        Assert.Equal(new[] { "white 2.5", "red 0", "red 0" }, new[] { Hit(b1), Hit(b9), Hit(b8) });
        // Seven of the group down: the black alone is right.
        Billiard.Instance.BallInHoles.AddRange(Enumerable.Repeat(b1, 7));
        Assert.Equal(new[] { "red 0", "red 0", "white 2.5" }, new[] { Hit(b1), Hit(b9), Hit(b8) });
        // Aiming straight down -z past every ball, the ghost stops at the -MaxZ edge and stays
        // white.
        Aim(new Vector3(0, 0, -9));
        Flat(new Vector3(0, 0, -Billiard.MaxZ), bb.Clone.transform.position);
        Assert.Equal(Color.white, Ghost);
    }

    [Fact]
    public void OneBelowTheNeededForceLeavesTheCueReadyAndNoTurnWhileTheBallsRun()
    {
        Table();
        // With IsBreaking off, the break's ×3 no longer applies.
        Billiard.IsBreaking = false;
        bb.ForceNeededToShot = 7;
        Vector3 dir = Aim(b8.transform.position);
        // 0 + MinForce 1 + power 5 makes 6, one below the 7 needed. The white stays still and the
        // cue stays ready.
        Shoot(5);
        EngineHost.Run(0.1f);
        Assert.Equal(Vector3.zero, white.Velocity);
        Assert.True(BaseGameManager.isCueEnable && bb.Stick.activeSelf && power.gameObject.activeSelf && !engine.Shooting);
        // Power 6 makes 7; over the 0.5 mass that gives a speed of 14.
        Shoot(6);
        EngineHost.Frame();
        Near(dir * 14, white.Velocity, 0.05f);
        // No turn while the balls run; a pocket call hides the cue until a pocket is chosen.
        float angle = white.angle;
        rot.OnDrag(20);
        Assert.Equal(angle, white.angle);
        EngineHost.RunUntil(() => !engine.Shooting, 30);
        // A drag that was not applied leaves nothing for the next one.
        rot.OnDrag(10);
        Assert.Equal(angle + 10, white.angle, 3);
        rot.OnDrag(-20);
        rot.OnDrag(20);
        Assert.Equal(angle + 30, white.angle, 3);
        BaseGameManager.CallOnPocket();
        Assert.False(bb.Stick.activeSelf || bb.Clone.activeSelf || power.gameObject.activeSelf || BaseGameManager.isCueEnable);
        // Choosing a pocket brings back the stick and the ghost.
        BaseGameManager.SelectPocket("p1");
        Assert.True(bb.Stick.activeSelf && bb.Clone.activeSelf);
    }

    [Fact]
    public void ABallSlowsToRestInsideTheTableAndBouncesOffItsEdges()
    {
        SecurePlayerPrefs.SetInt("SOUND_ON", 1);
        Table();
        // b9 runs straight toward -z from z = -4, and b1 runs diagonally toward +z. Every frame,
        // each ball must stay within x of ±11 and |z| ≤ 5.55.
        b9.Velocity = new Vector3(0, 0, -3);
        b1.Velocity = new Vector3(-1, 0, 4);
        EngineHost.RunUntil(() =>
        {
            foreach (var b in engine.Balls)
                Assert.True(b.transform.position.x >= -11 && b.transform.position.x <= 11 && Mathf.Abs(b.transform.position.z) <= 5.55f, b.name);
            return b1.Velocity == Vector3.zero && b9.Velocity == Vector3.zero;
        }, 30);
        // b9 never gains x motion and comes to rest between -2.7 and -2.5, so it has rebounded off
        // the near long edge.
        Assert.Equal(-8, b9.transform.position.x);
        Assert.InRange(b9.transform.position.z, -2.7f, -2.5f);
        // Both balls hit an edge, each at volume 1, and there is no ball-to-ball sound.
        Assert.Equal(new[] { "ball1:wall:1", "ball9:wall:1" }, Sounds());
        Assert.False(b1.pocket || b9.pocket || engine.Shooting);
        // A ball running toward -x and -z sounds as loud on another ball.
        white.Velocity = (b9.transform.position - white.transform.position).normalized * 4;
        EngineHost.RunUntil(() => white.Velocity == Vector3.zero, 30);
        Assert.Contains("white:ball:1", Sounds());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheOpponentsCueShowsAsItsRpcsSayAndNothingIsSentBack()
    {
        Verify();
        Table(true);
        // On side 1's turn a drag does not turn the white, which stays at 90.
        Billiard.SideToPlay = 1;
        PhotonServer.Rpcs.Clear();
        rot.OnDrag(30);
        Assert.Equal(90, white.angle);
        // The incoming aim (0, 0, 1) turns the stick to +z, and true shows the hand beside the
        // white at (0.5, 2, -2).
        Call(bb, "UpdateUserInput", new Vector3(0, 0, 1), true);
        Near(Vector3.forward, bb.Stick.transform.rotation * Vector3.forward);
        Assert.True(bb.Hand.activeSelf);
        Near(new Vector3(0.5f, 2, -2), bb.Hand.transform.position);
        Call(bb, "DisableVisualOpponent");
        Assert.False(bb.Stick.activeSelf || bb.Clone.activeSelf || power.gameObject.activeSelf);
        // The opponent's cue update sets the shared cue to stick 2 and power 3, and the stick
        // sprite becomes "2".
        Call(bb, "onUpdateCueOpponent", 2, 1f, 3f, 2f, 10, 50);
        Assert.Equal((2, 3f), (PoolGameManager.getInstance.CurrentCue.Stick, PoolGameManager.getInstance.CurrentCue.power));
        Assert.Equal("2", bb.Stick.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        // During 0.3 s of the opponent's turn nothing is sent, not even ball states.
        EngineHost.Run(0.3f);
        Assert.Empty(PhotonServer.Rpcs);
        // This side's cue change shows and goes out.
        Billiard.SideToPlay = 0;
        var user = PoolGameManager.getInstance.CurrentUser.CurrentCue;
        user.Stick = 1;
        // This side's cue change updates the sprite and the validity label and goes out as a
        // single onUpdateCueOpponent.
        BaseGameManager.ChangeCue(user);
        Assert.Equal(("1", "10"), (bb.Stick.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name, gm.CueValidity.text));
        Assert.Equal(new object[] { 1, 2f, 2f, 2f, 10, 50 }, PhotonServer.Rpcs.Single(r => r.Method == "onUpdateCueOpponent").Args);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BallStatesGoOutEveryTenthOfASecondAndComeInOnlyWhileTheOpponentPlays()
    {
        Table(true);
        PhotonServer.Rpcs.Clear();
        EngineHost.Run(0.2f);
        var sent = PhotonServer.Rpcs.Where(r => r.Method == "UpdateBall").ToList();
        // Four balls each sending every 0.1 s give 4 × 2 = 8 UpdateBall calls in 0.2 s. b9's
        // carries its own position and false as its third argument.
        Assert.Equal(8, sent.Count);
        Assert.Contains(sent, r => (Vector3)r.Args[0] == b9.transform.position && r.Args[2] is false);
        var pos = new Vector3(1, 0.73f, 1);
        // On this side's own turn an incoming ball state is ignored, even a pocketed one.
        Call(b9, "UpdateBall", pos, Vector3.zero, true);
        Assert.False(b9.pocket);
        Assert.NotEqual(pos, b9.transform.position);
        Billiard.SideToPlay = 1;
        PhotonServer.Rpcs.Clear();
        // On the opponent's turn the incoming position and velocity are applied as given.
        Call(b9, "UpdateBall", pos, new Vector3(2, 0, 0), false);
        Assert.Equal((pos, new Vector3(2, 0, 0)), (b9.transform.position, b9.Velocity));
        int entered = 0;
        // b9 adds 1 and any other ball adds 100, so a total of 1 proves that only b9 entered, and
        // only once.
        BallRigid.EnterHole h = b => entered += b == b9 ? 1 : 100;
        BallRigid.OnEnterHole += h;
        // A pocketed state sets pocket but leaves the position at the last one applied.
        Call(b9, "UpdateBall", new Vector3(5, 0.73f, 5), Vector3.zero, true);
        Assert.True(b9.pocket);
        Assert.Equal(pos, b9.transform.position);
        // Repeating the pocketed state does not raise OnEnterHole again.
        Call(b9, "UpdateBall", new Vector3(5, 0.73f, 5), Vector3.zero, true);
        BallRigid.OnEnterHole -= h;
        Assert.Equal(1, entered);
        // While the opponent plays, no ball states go out.
        EngineHost.Run(0.2f);
        Assert.Empty(PhotonServer.Rpcs);
    }

    [Fact]
    public void ImageEffectsTurnOffWithoutAUsableShaderAndFreeTheirMaterial()
    {
        // An unsupported shader, a null shader or no image-effect support each leave the effect
        // disabled.
        Assert.False(Effect<GrayscaleEffect>(g => g.shader.isSupported = false).enabled);
        Assert.False(Effect<TwirlEffect>(t => t.shader = null).enabled);
        SystemInfo.supportsImageEffects = false;
        Assert.False(Effect<SepiaToneEffect>().enabled);
        SystemInfo.supportsImageEffects = true;
        var v = Effect<VortexEffect>();
        var m = Render(v);
        // The material is made once and reused on the next render.
        Assert.Same(m, Render(v));
        // Disabling destroys the material, so Unity's object truth test on it is false.
        v.enabled = false;
        Assert.False(m);
        v.enabled = true;
        // Re-enabling makes a new material on the next render.
        Assert.True(Render(v));
    }

    [Fact]
    public void TheTextsOwnColourTintsTheGradientAndADisabledOneLeavesItPlain()
    {
        var text = SceneBuilder.Build<Text>(t => { t.text = "A"; t.color = new Color(0.5f, 0.5f, 0.5f); });
        var g = text.gameObject.AddComponent<UITextGradient>();
        g.m_color2 = new Color(0, 0, 1);
        text.gameObject.AddComponent<SetDirty>().m_graphic = text;
        string Colors() => string.Join(" ", text.LastMesh.Select(v => $"{v.color.r},{v.color.g},{v.color.b}"));
        EngineHost.Frame();
        // The text's 0.5 grey multiplies the gradient: blue becomes 0,0,128, and the first-colour
        // corners come out as the text's grey, 128 each (0.5 × 255 = 127.5, shown rounded).
        Assert.Equal("0,0,128 128,128,128 128,128,128 0,0,128", Colors());
        // Disabled, the gradient leaves every vertex in the text's own grey.
        g.enabled = false;
        EngineHost.Frame();
        Assert.Equal("128,128,128 128,128,128 128,128,128 128,128,128", Colors());
    }
}
