/*
 * Checks that the game's decorative scripts keep animating what they drive. Build assembles a
 * minimal scene around one script and returns a closure that formats the watched values as text.
 * The theory then advances frames and collects each distinct string, either to count the changes
 * or to compare the final one. Two facts follow single scripts more closely: the pupil must
 * alternate between its rest and glance positions on a ball placed away from the world origin, and
 * the falling spiky must freeze once a ball's collider enters its trigger. Every object is built
 * on the static Unity host that GameTest resets for each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AmbientTests : GameTest
{
    /// <summary>
    /// Two decimals make readings comparable as text: 269.996 and 270.004 both give "270.00", so
    /// values that round alike count as one reading in the theory's set.
    /// </summary>
    static string Of(params float[] values)
    {
        return string.Join(" ", values.Select(v => v.ToString("F2")));
    }

    /// <summary>levels/ballClickSound, which the menu ball loads.</summary>
    static void ClickSound()
    {
        // The prefab gets an AudioSource before it is registered, so whatever loads this resource
        // finds one on it. Both ball scenes register it.
        GameObject sound = UnityHost.Prefab("ballClickSound");
        sound.AddComponent<AudioSource>();
        UnityHost.RegisterResource("levels/ballClickSound", sound);
    }

    /// <summary>Builds what the scene holds around the script and returns a reading of what it moves or shows.</summary>
    static Func<string> Build(string script)
    {
        switch (script)
        {
            case "FrontPageBall":
            {
                // The menu's ball, set swinging by a tap.
                ClickSound();
                GameObject ball = new GameObject("FrontPageBall");
                Child(ball, "ballImg", typeof(Image));
                FrontPageBall front = ball.AddComponent<FrontPageBall>();
                // A frame runs before the tap. The reading is the ball's world z angle, which the
                // swing started by onMouseUp should keep changing.
                UnityHost.Frame();
                front.onMouseUp();
                return () => Of(ball.transform.eulerAngles.z);
            }
            case "BlinkingEyes":
            {
                // A ball away from the world origin whose eyelids blink and whose pupils glance at the pendulum below
                // left of it.
                ClickSound();
                GameObject canvas = new GameObject("Canvas", typeof(Canvas));
                // With the canvas at (300, 500), red_pend_1 and the ball (both at local zero) sit
                // at (300, 500) in the world. red_pend_2 is at (200, 0), lower left of them, so
                // the ball's world and local coordinates differ.
                canvas.transform.position = new Vector3(300f, 500f, 0f);
                GameObject pend = Child(canvas, "red_pend_1");
                Child(pend, "BallPath");
                GameObject other = Child(canvas, "red_pend_2");
                Child(other, "BallPath");
                other.transform.position = new Vector3(200f, 0f, 0f);
                GameObject ball = Child(pend, "FrontPageBall");
                Image lids = Add<Image>(Child(ball, "ballImg", typeof(Image)), "eye_white");
                Transform pupil = Child(lids.gameObject, "pupil_1", typeof(Image)).transform;
                // (2, 1) is the rest position that the glance test expects the pupil to come back
                // to.
                pupil.localPosition = new Vector3(2f, 1f, 0f);
                ball.AddComponent<FrontPageBall>();
                ball.AddComponent<BlinkingEyes>().frontPage = true;
                return () => Of(lids.color.a, pupil.localPosition.x);
            }
            case "DirectionHighlight":
            {
                // The arrow beside a level's ball, shown in phase with the swing while the ball waits.
                GameObject layout = PlayScene.Layout(2);
                // The highlight hangs under red_pend_1 of a two-ball layout before that layout is
                // registered and level 10 is played.
                GameObject highlight = Child(layout.transform.Find("red_pend_1").gameObject, "DirectionHighlight");
                Child(highlight, "arrow", typeof(Image));
                highlight.AddComponent<DirectionHighlight>();
                PlayScene.Register(layout);
                PlayScene.Play(10);
                // The reading follows whichever DirectionHighlight is found once the level plays,
                // and the Image on its first child, rather than the object built above.
                Transform shown = UnityEngine.Object.FindObjectOfType<DirectionHighlight>().transform;
                Image arrow = shown.GetChild(0).GetComponent<Image>();
                return () => Of(shown.eulerAngles.z, arrow.color.a);
            }
            case "FishManager":
            {
                GameObject fish = new GameObject("fish1");
                GameObject bubbles = Child(fish, "bubbles");
                Child(bubbles, "bubble1", typeof(Image));
                Child(bubbles, "bubble2", typeof(Image));
                fish.AddComponent<FishManager>();
                // The reading appends the bubbles' active flag to the fish's x, as in "12.34True".
                // Toggling the bubbles therefore counts as a change even while the fish holds
                // still.
                return () => Of(fish.transform.position.x) + bubbles.activeSelf;
            }
            case "ShineEffect":
            {
                GameObject shine = new GameObject("shine");
                shine.AddComponent<ShineEffect>();
                return () => Of(shine.transform.position.x, shine.transform.position.y);
            }
            case "StarShineEffect":
            {
                // The shine sits on the star's image; the star itself pulses.
                GameObject star = new GameObject("star");
                GameObject shine = Child(Child(star, "image"), "shine");
                shine.AddComponent<StarShineEffect>();
                return () => Of(star.transform.localScale.x, shine.transform.position.x);
            }
            case "SwirlScript":
            {
                GameObject swirl = new GameObject("swirl");
                swirl.AddComponent<SwirlScript>();
                return () => Of(swirl.transform.eulerAngles.z);
            }
            case "SpriteRotate":
            {
                GameObject sprite = new GameObject("sprite");
                sprite.AddComponent<SpriteRotate>();
                return () => Of(sprite.transform.eulerAngles.z);
            }
            default:
            {
                // BackgroundStretch: a 2 x 4 sprite fitted to the main camera's view on the 1080 x 1920 screen.
                new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
                GameObject background = new GameObject("Background");
                background.AddComponent<SpriteRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(2f, 4f, 0f));
                background.AddComponent<BackgroundStretch>();
                return () => Of(background.transform.localScale.x, background.transform.localScale.y);
            }
        }
    }

    // J25: over 10 s the looping scripts change what they drive again and again (at least `readings` different
    // readings); the one-off ones change it once, to `last`.

    [Theory]
    [InlineData("FrontPageBall", 100)]
    [InlineData("BlinkingEyes", 4)]
    [InlineData("DirectionHighlight", 4)]
    [InlineData("FishManager", 100)]
    [InlineData("ShineEffect", 10)]
    [InlineData("StarShineEffect", 10)]
    [InlineData("SwirlScript", 100)]
    [InlineData("SpriteRotate", 2, "270.00")]
    [InlineData("BackgroundStretch", 2, "2.81 2.50")]
    public void AmbientScriptsMoveOrShowTheirObjects(string script, int readings, string last = null)
    {
        // The reading taken before any frame seeds the set. A script that never touches its object
        // therefore ends with one reading and fails every row, since every row needs at least two.
        Func<string> reading = Build(script);
        HashSet<string> seen = new HashSet<string> { reading() };
        for (int i = 0; i < 300; i++)
        {
            UnityHost.Frame();
            seen.Add(reading());
        }
        // On failure the message lists up to five of the distinct readings.
        Assert.True(seen.Count >= readings, script + ": " + string.Join(" | ", seen.Take(5)));
        if (last != null)
        {
            // Checked after the loop, so one-off scripts must have settled by the 300th frame.
            // SpriteRotate must end at 270 degrees, and BackgroundStretch at a scale of 2.81 by
            // 2.50.
            Assert.Equal(last, reading());
        }
    }

    /// <summary>On the ball away from the world origin each glance moves the pupil by (-4, -3) from where it rests,
    /// (2, 1) on the ball, and brings it back there.</summary>
    [Fact]
    public void BlinkingEyesGlanceOnTheBallAndComeBack()
    {
        Build("BlinkingEyes");
        UnityHost.Frame();
        Transform pupil = UnityEngine.Object.FindObjectOfType<BlinkingEyes>().transform.Find("ballImg/eye_white/pupil_1");
        // The first entry is the pupil after one frame, which is expected at its rest of (2, 1).
        List<string> ends = new List<string> { Of(pupil.localPosition.x, pupil.localPosition.y) };
        for (int i = 0; i < 600; i++)
        {
            UnityHost.Frame();
            // The ranges allow 0.001 of drift. x stays between the glance's -2 and the rest's 2,
            // and y between -2 and 1, so the pupil never overshoots either end.
            Assert.InRange(pupil.localPosition.x, -2.001f, 2.001f);
            Assert.InRange(pupil.localPosition.y, -2.001f, 1.001f);
            string now = Of(pupil.localPosition.x, pupil.localPosition.y);
            // Only the two end positions are logged, and only when they differ from the last one
            // logged. A pupil held at one end for many frames adds a single entry, and positions
            // in between are ignored.
            if ((now == "2.00 1.00" || now == "-2.00 -2.00") && ends.Last() != now)
            {
                ends.Add(now);
            }
        }
        // Five alternating ends within 600 frames means at least two full glances out and back,
        // each shifting the pupil by (-4, -3).
        Assert.Equal("2.00 1.00|-2.00 -2.00|2.00 1.00|-2.00 -2.00|2.00 1.00", string.Join("|", ends.Take(5)));
    }

    [Fact]
    public void SpikyStopsWhereABallTouchesIt()
    {
        PlayScene.Register(PlayScene.Layout(2));
        ((GameObject)Resources.Load("levels/Spiky")).AddComponent<SpikyCollide>();
        LevelManager level = PlayScene.Play(62);
        PlayPanelManager hud = level.ppmScript;
        // Eleven seconds in, the play panel must report the spiky as moved; half a second later it
        // must be lower, that is, falling.
        UnityHost.Run(11f);
        Assert.True(hud.spikyMoved);
        Transform spiky = hud.spikyObj.transform;
        float y = spiky.position.y;
        UnityHost.Run(0.5f);
        Assert.True(spiky.position.y < y);

        // The trigger is raised by message with the first ball's Collider2D. From then on the
        // spiky's y must not change over a whole second.
        hud.spikyObj.SendMessage("OnTriggerEnter2D", level.balls[0].GetComponent<Collider2D>());
        y = spiky.position.y;
        UnityHost.Run(1f);
        Assert.Equal(y, spiky.position.y);
    }
}
