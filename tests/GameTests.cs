/*
 * Runs the game's scenes through Program and checks what the scripts did, one xunit fact per
 * feature. Each fact calls Load, which restarts Program, loads a scene by name, applies it and
 * then plays input lines through Program.Play. Later Play calls carry on from the state those
 * lines left, and the assertions read components found by their path in the hierarchy. Program,
 * SceneManager, ReInput and Application are all reached through static members, so the facts share
 * that state, and the assembly attribute below keeps them from running in parallel.
 */
using System.Linq;
using Rewired;
using Rewired.ControllerExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each feature through the example's scenes: pad input lines, frames, then what the scripts did.
public class GameTests {
    /// <summary>
    /// Matches Program.Path against every object in SceneManager.objects. If no object has that
    /// path, First throws InvalidOperationException, so a renamed object fails the fact here.
    /// </summary>
    static GameObject Find(string path) => SceneManager.objects.First(o => Program.Path(o) == path);
    static T Get<T>(string path) => Find(path).GetComponent<T>();
    /// <summary>
    /// Counts direct children only. Inside("bullets") is therefore the number of bullets now
    /// parented to that container.
    /// </summary>
    static int Inside(string container) => Find(container).transform.childCount;
    /// <summary>
    /// Reads back what the scripts set on pad p, such as leftVibration and lightColor.
    /// </summary>
    static DualShock4Extension Pad(int p) => Program.pads[p].GetExtension<DualShock4Extension>();

    /// <summary>
    /// Compares the length of the difference with a tolerance of 0.01, because positions come out
    /// of float rotations and need not match exactly.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{actual} is not {expected}");

    static void Play(params string[] lines) {
        foreach (string line in lines) Program.Play(line);
    }

    /// <summary>
    /// Apply runs before any line, so the lines play in the scene that was just loaded.
    /// </summary>
    static void Load(string scene, params string[] lines) {
        Program.Start();
        SceneManager.LoadScene(scene);
        SceneManager.Apply();
        Play(lines);
    }

    // The oldest are pruned first: after a new one comes in, "old 0" has gone.
    static void Fill(string container, int count) {
        // Each new child goes last, so "old 0" sits at index 0, and GetChild(0) later shows which
        // object was pruned.
        for (int i = 0; i < count; i++) new GameObject("old " + i).transform.parent = Find(container).transform;
    }

    /// <summary>
    /// The newest child is at index childCount - 1, so the container must hold at least one child.
    /// </summary>
    static Transform Last(string container) => Find(container).transform.GetChild(Inside(container) - 1);

    static void Shoot(int times) {
        // One frame with pad 1 shooting, then one idle frame, so the button is released before the
        // next press. Shoot(12) takes 24 frames.
        for (int i = 0; i < times; i++) Play("1, 1 shoot", "1");
    }

    [Fact]
    public void InputManagerDetectsWindowsAndStartsThePlayers() {
        Load("SceneAlpha");
        // Clearing the players lets the next frame show that InputManager sets them up again.
        ReInput.players = null;
        Play("1");
        Assert.Equal(Rewired.Platforms.Platform.Windows, Get<InputManager>("InputManager").platform);
        // The joystick must be the very pad object, so Same is used rather than Equal.
        Assert.Same(Program.pads[3], ReInput.players.GetPlayer(3).controllers.Joysticks[0]);
    }

    [Fact]
    public void MenuMovesTheHighlightAndShootLoadsTheTutorial() {
        // After one frame the highlighted entry is scaled to 1.15 and the others stay at 1.
        Load("SceneAlpha", "1");
        Assert.Equal(1.15f, Find("Menu/Play").transform.localScale.x);
        Play("1, 0 down");
        Assert.Equal(1f, Find("Menu/Play").transform.localScale.x);
        Assert.Equal(1.15f, Find("Menu/Exit").transform.localScale.x);
        Play("1, 0 shoot");
        Assert.Equal("SceneBeta", SceneManager.current);
    }

    [Fact]
    public void MenuStepsOncePerPressAndQuits() {
        // Two frames with down held still move only one step, from Play to Exit. That is the same
        // result one frame gives in the fact above.
        Load("SceneAlpha", "2, 0 down");
        Assert.Equal(1.15f, Find("Menu/Exit").transform.localScale.x);
        Play("1, 0 triangle");
        Assert.True(Application.quitting);
        // Reset, so the next assertion shows that exitGame alone sets quitting.
        Application.quitting = false;
        Get<Menu>("Menu").exitGame();
        Assert.True(Application.quitting);
        // No frame runs after enterGame, so the requested scene is read from next and not from
        // current.
        Get<Menu>("Menu").enterGame();
        Assert.Equal("SceneBeta", SceneManager.next);
    }

    [Fact]
    public void MusicPlaysTheSongFromTheStart() {
        Load("SceneAlpha", "1");
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.Equal("song", Get<AudioSource>("Music").clip.name);
    }

    // The tutorial's mapManager runs no clock: it has no chronometer, so a running clock would throw.
    [Fact]
    public void TutorialShowsSlidesPulsesPadsAndLeadsThroughItsPhases() {
        Load("SceneBeta", "1");
        Assert.Equal("slide 0", Get<Image>("hud/slide").sprite.name);
        Assert.Equal(0.5f, Pad(1).leftVibration);
        Assert.Equal(new Color(0, 1, 0), Pad(1).lightColor);
        Assert.False(Get<PlayerMovement>("character0/body").enabled || Get<PlayerActions>("character0/head").enabled);
        // Frame counts add up. At frame 301 slide 1 shows and vibration is off. At 581 the
        // practice step shows, and 1111 and 1641 each show the next step. If a phase lasts longer
        // or shorter, these counts land on a different slide.
        Play("300");
        Assert.Equal("slide 1", Get<Image>("hud/slide").sprite.name);
        Assert.Equal(0f, Pad(1).leftVibration);
        // Color defines no Equals of its own, so the struct's default equality compares r, g and b
        // exactly.
        Assert.Equal(new Color(1, 0.01f, 1), Pad(3).lightColor);
        Play("280");
        Assert.Equal("slide 4", Get<Image>("hud/step").sprite.name);
        Assert.True(Get<Image>("hud/practice").enabled && Get<PlayerActions>("character1/head").enabled);
        Play("530");
        Assert.Equal("slide 3", Get<Image>("hud/step").sprite.name);
        Assert.True(Get<PlayerMovement>("character1/body").enabled && !Get<PlayerActions>("character1/head").enabled);
        Play("530");
        Assert.Equal("slide 2", Get<Image>("hud/step").sprite.name);
        Assert.True(Get<PlayerActions>("character1/head").enabled && !Get<Image>("hud/practice").enabled);
        // All four pads press triangle in the same frame to leave the tutorial.
        Play("1, 0 triangle, 1 triangle, 2 triangle, 3 triangle");
        Assert.Equal("SceneGamma", SceneManager.current);
    }

    [Fact]
    public void TutorialExitNeedsAllFourPadsOnceShootingHasBegun() {
        // The scene is checked after all of these lines. It holds only if neither the four-pad
        // press at frame 571 nor the three-pad press at frame 582 led out of the tutorial.
        Load("SceneBeta", "570", "1, 0 triangle, 1 triangle, 2 triangle, 3 triangle", "10", "1, 0 triangle, 1 triangle, 2 triangle");
        Assert.Equal("SceneBeta", SceneManager.current);
    }

    [Fact]
    public void WalkingMovesTheBodyWhereTheHeadFaces() {
        // Five frames to settle, then ten frames with pad 0 full forward.
        Load("SceneGamma", "5", "10, 0 move vertical=1");
        Transform body = Find("character0/body").transform;
        Assert.Equal(4f, body.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.True(body.GetComponent<Animator>().bools["walking"]);
        Near(body.position + new Vector3(0, 0.5f, 0), Find("character0/head").transform.position);
        // Pad 0 moves character0 and pad 1 turns the same character's head. Thirty frames at
        // horizontal 1 give 90 degrees, 3 per frame, so running then gives velocity 8 along x,
        // twice the walking 4.
        Play("30, 1 rotate horizontal=1", "5, 0 move vertical=1, 0 run");
        Assert.Equal(8f, body.GetComponent<Rigidbody>().velocity.x, 3);
        Assert.Equal(90f, Find("character0/body/legs").transform.rotation.eulerAngles.y, 2);
        // One frame with no input clears walking.
        Play("1");
        Assert.False(body.GetComponent<Animator>().bools["walking"]);
    }

    [Fact]
    public void WalkingNeedsTheForwardAxisAndTheGround() {
        // Vertical at 0.01 plus full horizontal leaves the velocity at zero.
        Load("SceneGamma", "5", "5, 0 move vertical=0.01, 0 move horizontal=1");
        Transform body = Find("character0/body").transform;
        Assert.Equal(new Vector3(0, 0, 0), body.GetComponent<Rigidbody>().velocity);
        // The body is lifted to y 5 and off the ground, so forward input then gives no z velocity.
        body.position = new Vector3(0, 5, -7);
        Play("2, 0 move vertical=1");
        Assert.Equal(0f, body.GetComponent<Rigidbody>().velocity.z);
    }

    [Fact]
    public void StairsBoostUntilTheBodyLeavesThem() {
        // Turning 90 degrees and walking 60 frames reaches the stairs, where moveVelocity is 12.
        // Twenty frames later it is back to 4.
        Load("SceneGamma", "5", "30, 1 rotate horizontal=1", "60, 0 move vertical=1");
        PlayerMovement move = Get<PlayerMovement>("character0/body");
        Assert.Equal(12f, move.moveVelocity);
        Play("20, 0 move vertical=1");
        Assert.Equal(4f, move.moveVelocity);
    }

    [Fact]
    public void AimingTurnsTheHeadPitchesTheGunAndKeepsTheCameraInFrontOfWalls() {
        Load("SceneGamma", "1");
        Transform camera = Find("character0/head/camera").transform;
        Assert.Equal(-9f, camera.position.z, 2);
        Play("60, 1 rotate horizontal=1");
        Assert.Equal(180f, Find("character0/head").transform.rotation.eulerAngles.y, 2);
        // Sixty frames turn the head 180 degrees. The camera that sat at world z -9 is pulled in
        // to local z -4.
        Near(new Vector3(0, 1, -4), camera.localPosition);
        Play("20, 1 rotate vertical=1");
        // eulerAngles wraps into the range 0 to 360, so 347 is a pitch of -13 and 359 a pitch of
        // -1. Twenty frames up and twenty down end one degree short of level.
        Assert.Equal(347f, Find("character0/head/gun0").transform.rotation.eulerAngles.x, 2);
        Play("20, 1 rotate vertical=-1");
        Assert.Equal(359f, Find("character0/head/gun0").transform.rotation.eulerAngles.x, 2);
    }

    [Fact]
    public void ShootingFiresABulletNamedAfterTheGun() {
        Load("SceneGamma", "1");
        Fill("bullets", 21);
        Shoot(1);
        // 21 fillers plus one new bullet would make 22. The count stays at 21 and "old 0" is the
        // one removed.
        Assert.Equal(21, Inside("bullets"));
        Assert.Equal("old 1", Find("bullets").transform.GetChild(0).gameObject.name);
        Assert.Equal("gun0", Last("bullets").gameObject.name);
        // The magazine starts at 12. With 11 bullets left the HUD shows charge 2, and after two
        // more shots, with 9 left, it shows charge 1.
        Assert.Equal("charge 2", Get<RawImage>("hud/charge of character0").texture.name);
        Shoot(2);
        Assert.Equal("charge 1", Get<RawImage>("hud/charge of character0").texture.name);
    }

    [Fact]
    public void AnEmptyMagazineReloadsInsteadOfFiring() {
        Load("SceneGamma", "1");
        // Twelve shots empty the magazine, and 40 frames let those bullets go. The 13th press then
        // fires nothing, and 100 frames later bulletsCount is back at 12.
        Shoot(12);
        Play("40");
        Shoot(1);
        Assert.Equal(0, Inside("bullets"));
        Assert.Equal(0, Get<PlayerActions>("character0/head").bulletsCount);
        Play("100");
        Assert.Equal(12, Get<PlayerActions>("character0/head").bulletsCount);
    }

    [Fact]
    public void ABulletOnAWallBecomesAPaintingFacingOut() {
        // Turned 90 degrees toward +x and pitched up, the shot meets the wall at x 9.5. The
        // painting faces back along -x.
        Load("SceneGamma", "1", "30, 1 rotate horizontal=1", "10, 1 rotate vertical=1");
        // 51 fillers plus one new painting, with "old 0" pruned.
        Fill("paintings", 51);
        Shoot(1);
        Play("30");
        Assert.Equal("old 1", Find("paintings").transform.GetChild(0).gameObject.name);
        Transform painting = Last("paintings");
        Assert.Equal(9.5f, painting.position.x, 3);
        Near(new Vector3(-1, 0, 0), painting.forward);
    }

    [Fact]
    public void ABulletOnTheGroundBecomesASculptureAboveIt() {
        Load("SceneGamma", "1");
        // Six fillers plus one new sculpture, with "old 0" pruned.
        Fill("sculptures", 6);
        Shoot(1);
        Play("40");
        Assert.Equal("old 1", Find("sculptures").transform.GetChild(0).gameObject.name);
        Transform sculpture = Last("sculptures");
        Assert.InRange(sculpture.position.y, 1.4f, 1.6f);
        Assert.Equal(0, Inside("bullets"));
    }

    [Fact]
    public void ABulletOnTheStairsIsRemoved() {
        // The same 90-degree turn that walks character0 onto the stairs now aims the shot at them.
        Load("SceneGamma", "1", "30, 1 rotate horizontal=1");
        Shoot(1);
        Play("10");
        Assert.Equal(0, Inside("bullets") + Inside("paintings") + Inside("sculptures"));
    }

    [Fact]
    public void TheOtherTeamsBulletsTakeLivesAndTheLastRespawnsAtASpawnPoint() {
        Load("SceneGamma", "1", "10, 1 rotate vertical=1");
        mapManager map = Get<mapManager>("mapManager");
        // With a single spawn point the respawn place is known. Body and head land above x -7 at y
        // 1.73 and y 2.75.
        map.spawnPoints = new[] { new Vector3(-7, 0, 0) };
        Shoot(1);
        Play("40");
        // The first hit hides life icon 2. The second hit kills character1 and counts in killsP2.
        Assert.False(Get<RawImage>("hud/life 2 of character1").enabled);
        Shoot(1);
        Play("40");
        Assert.Equal(1, map.killsP2);
        Assert.False(Find("character1/body").activeSelf);
        Assert.Equal("3", map.t2.text);
        while (!Find("character1/body").activeSelf) Play("1");
        Near(new Vector3(-7, 1.73f, 0), Find("character1/body").transform.position);
        Near(new Vector3(-7, 2.75f, 0), Find("character1/head").transform.position);
        // p2 is still inactive in the respawn frame, and the life icon is back one frame later.
        Assert.False(map.p2.activeSelf);
        Play("1");
        Assert.True(Get<RawImage>("hud/life 2 of character1").enabled);
    }

    [Fact]
    public void OnesOwnBulletsDoNoDamage() {
        Load("SceneGamma", "1");
        // Lowering gun0 by 0.5 puts it where its bullet meets character0 itself. The bullet is
        // gone and life 2 still shows.
        Find("character0/head/gun0").transform.localPosition = new Vector3(0, -0.5f, 0);
        Shoot(1);
        Assert.Equal(0, Inside("bullets"));
        Assert.True(Get<RawImage>("hud/life 2 of character0").enabled);
    }

    [Fact]
    public void TheMatchCountsDownThenShowsTheTieAndReturnsToTheMenu() {
        Load("SceneGamma", "1");
        Assert.Equal("01:30", Get<Text>("hud/chronometer").text);
        Play("1250");
        // 1251 frames in total take 25 seconds off 01:30, which means 50 frames per second.
        Assert.Equal("01:05", Get<Text>("hud/chronometer").text);
        Play("3260");
        // At 4511 frames, just past 90 seconds, equal deaths show the tie. 500 frames later the
        // game is back at the menu.
        Assert.True(Find("hud/tie").activeSelf);
        Play("500");
        Assert.Equal("SceneAlpha", SceneManager.current);
    }

    [Fact]
    public void FewerDeathsWinsTheMatch() {
        Load("SceneGamma", "1");
        // One death for character1 makes character0, the first player, the one with fewer deaths
        // when time runs out.
        Get<mapManager>("mapManager").killsP2 = 1;
        Play("4510");
        Assert.True(Find("hud/first winner").activeSelf);
        Assert.False(Find("hud/tie").activeSelf || Find("hud/second winner").activeSelf);
    }

    [Fact]
    public void TheSpectatorCameraKeepsFacingItsCharacter() {
        Load("SceneGamma", "5", "20, 0 move vertical=1");
        Transform spectator = Find("spectator").transform, body = Find("character0/body").transform;
        Vector3 toBody = body.position - spectator.position;
        // Checks the spectator's forward vector against the unit vector toward the body. Precision
        // 3 rounds the difference to three decimals, so it must come out at 0.
        Assert.Equal(0f, (spectator.forward - toBody * (1 / toBody.magnitude)).magnitude, 3);
    }
}
