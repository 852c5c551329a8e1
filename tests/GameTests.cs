/*
 * Checks the game in its main scene through the host: each test runs on a fresh instance whose
 * constructor reloads "main", then moves objects with Put, runs 0.02 s frames and asserts on
 * positions, flags and UI values. Objects are found by name and creation-order index, as
 * Example.BuildMain lays them out. Parallel runs are off because host, input and physics state
 * live in static fields that every test shares.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Example.RegisterScenes();
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Only running objects count, so indices shift: once Bomb 0 is destroyed, Find("Bomb") gives
    /// the former Bomb 1.
    /// </summary>
    static GameObject Find(string name, int index = 0) => Host.Running().Where(o => o.name == name).ElementAt(index);

    static Vector3 At(string name, int index = 0) => Find(name, index).transform.position;

    static void AssertAt(float x, float y, string name, int index = 0)
    {
        Assert.Equal(x, At(name, index).x, 2);
        Assert.Equal(y, At(name, index).y, 2);
    }

    static void Put(string name, int index, float x, float y)
    {
        Find(name, index).transform.position = new Vector2(x, y);
    }

    [Fact]
    public void MenuStartsTheGameGoesBackAndQuits()
    {
        SceneManager.LoadScene("mainmenu");
        Assert.True(Example.Click("PlayButton"));
        // MainMenu belongs to the inactive WinPanel, so nothing matches until PlayerWon has run.
        Assert.False(Example.Click("MainMenu"));
        Find("World").GetComponent<WorldController>().PlayerWon(true);
        Assert.True(Example.Click("MainMenu"));
        Assert.Equal(new[] { "Menu", "PlayButton", "ExitButton" }, Host.Running().Select(o => o.name));
        Assert.True(Example.Click("ExitButton"));
        Assert.True(Host.quit);
    }

    [Fact]
    public void PlayerWalksAndJumpsOnceUntilLanding()
    {
        Example.Run(10, KeyCode.A, KeyCode.D);
        // 10 frames are 0.2 s; with both keys held, Green ends one unit right of -6.
        Assert.Equal(-5, At("Green").x, 3);
        Example.Run(10, KeyCode.W);
        Assert.InRange(At("Green").y, 1.2f, 1.4f);
        Example.Run(5);
        float falling = At("Green").y;
        // The key-free frames released W, so this is a fresh press in mid-air, yet Green keeps
        // falling.
        Example.Run(5, KeyCode.W);
        Assert.True(At("Green").y < falling);
        Example.Run(40);
        // Landing sets y to the ground's top plus half the height, 0 + 0.5, so exact equality
        // holds.
        Assert.Equal(0.5f, At("Green").y);
        Example.Run(10, KeyCode.W);
        Assert.InRange(At("Green").y, 1.2f, 1.4f);
    }

    [Fact]
    public void UsePicksUpThrowsTakesAndSetsDown()
    {
        Example.Run(10, KeyCode.D);
        Example.Run(1, KeyCode.S);
        AssertAt(-5, 1.15f, "Bomb");
        Put("Red", 0, -4, 0.5f);
        Example.Run(5, KeyCode.UpArrow);
        Example.Run(1, KeyCode.UpArrow, KeyCode.DownArrow);
        Assert.False(Find("Green").GetComponent<PlayerController>().doesCarry);
        Assert.Equal(At("Red").x, At("Bomb").x);
        Example.Run(30);
        Example.Run(1, KeyCode.DownArrow);
        Example.Run(10);
        Assert.True(Find("Bomb").GetComponent<BombScript>().active);
        Assert.True(At("Bomb").x > -2 && At("Bomb").y > 2);

        Example.Run(52, KeyCode.A);
        Example.Run(1, KeyCode.S);
        Assert.Equal(1.65f, At("Pillar", 1).y, 3);
        // A frame without S lets the next S count as a new press.
        Example.Run(1);
        Example.Run(1, KeyCode.S);
        Example.Run(10, KeyCode.D);
        Example.Run(30);
        AssertAt(-10.2f, 0.5f, "Pillar", 1);
    }

    [Fact]
    public void ThrowGoesTowardTheFacingSide()
    {
        Example.Run(10, KeyCode.LeftArrow);
        Example.Run(1, KeyCode.DownArrow);
        Example.Run(1);
        Example.Run(1, KeyCode.DownArrow);
        Example.Run(10);
        Assert.True(At("Bomb", 1).x < 4);
    }

    [Fact]
    public void ArmedBombExplodesOnlyOnContactAfterQuarterSecond()
    {
        PlayerController green = Find("Green").GetComponent<PlayerController>();
        Put("Green", 0, -11.75f, 0.5f);
        Example.Run(1, KeyCode.S);
        // Bomb 1 drops 0.15 to the ground in 9 frames (0.18 s); Bomb 0 drops 1.75 onto the left
        // crate in 30 frames (0.6 s), so only Bomb 0 touches something after a quarter second.
        Put("Bomb", 0, -14, 3);
        Put("Bomb", 1, 4, 0.4f);
        GameObject late = Find("Bomb"), soon = Find("Bomb", 1);
        late.GetComponent<BombScript>().active = soon.GetComponent<BombScript>().active = true;
        Example.Run(50);
        Assert.False(late);
        Assert.True(soon);
        Assert.Single(Host.Running(), o => o.name == "Crate");
        Assert.False(green.canMove);
        Assert.False(green.doesCarry);
        Assert.Equal(150 / 255f, Find("Green").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.True(At("Green").x > -11.7f && At("Pillar").x > -12.4f);
        // With the blast near frame 30, Green is still stunned about 2.4 s later and free again by
        // about 3 s after it.
        Example.Run(100);
        Assert.False(green.canMove);
        Example.Run(30);
        Assert.True(green.canMove);
        Assert.Equal(1, Find("Green").GetComponent<SpriteRenderer>().color.a);
    }

    static void Link(float pillarNear, float pillarFar, int first)
    {
        // Pillars 0 and 1 are the left pair, and 2 and 3 the right pair; y 0.5 rests them on the
        // ground.
        Put("Pillar", first, pillarNear, 0.5f);
        Put("Pillar", first + 1, pillarFar, 0.5f);
    }

    [Fact]
    public void PillarsLinkRadioToSatelliteUntilOneIsMovedAway()
    {
        Link(-5, -3, 0);
        Example.Run(20);
        LineRenderer line = Find("RadioGreen").GetComponent<LineRenderer>();
        Assert.True(Find("World").GetComponent<WorldController>().transmissionGreen);
        // Centres -8, -5, -3 and 0 are at most 3 apart, the pillars' broadcastRadius.
        Assert.Equal(new[] { -8f, -5, -3, 0 }, Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).x));
        Put("Pillar", 0, -9, 0.5f);
        // At -9 the pillar leaves the one at -3 five units from the radio; one frame clears the
        // link and the line.
        Example.Run(1);
        Assert.False(Find("World").GetComponent<WorldController>().transmissionGreen);
        Assert.Equal(0, line.positionCount);
    }

    [Fact]
    public void OnlyTheLinkedPlayerMovesTheScore()
    {
        Slider slider = Find("WinSlider").GetComponent<Slider>();
        Link(-5, -3, 0);
        Link(5, 3, 2);
        Example.Run(50);
        Assert.Equal(0.5f, slider.value);
        Link(-11, -12.5f, 0);
        Example.Run(50);
        // Only Red linked moves the score below 0.5.
        Assert.True(slider.value < 0.5f);
        Link(-5, -3, 0);
        Link(11, 12.5f, 2);
        Example.Run(900);
        Assert.Equal("Player Green WON", Find("WinText").GetComponent<Text>().text);
        Assert.Equal(Color.green, Find("WinPanel").GetComponent<Image>().color);
    }

    [Fact]
    public void TemplateCopySpawnsAtASpawnPlaceAfterFiveSeconds()
    {
        int count = Host.Running().Count();
        // 245 frames are 4.9 s, just short of five seconds; 10 more reach 5.1 s.
        Example.Run(245);
        Assert.Equal(count, Host.Running().Count());
        Example.Run(10);
        // Instantiate appends, so the copy is the last running object.
        GameObject copy = Host.Running().Last();
        Assert.Equal(count + 1, Host.Running().Count());
        Assert.True(copy.GetComponent<BombScript>() || copy.GetComponent<Pillar>());
        Assert.Contains(copy.transform.position.x, new[] { -2f, 2f });
    }
}
