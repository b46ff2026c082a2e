using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// Weapon skills through a level: hits fill the bar, a full bar's tap fires the skill, and what it makes cuts fruit.
public class SkillTests
{
    static GameManager Game => Global.Singleton.gameManager;
    static Skill Bar => Game.skill;
    /// <summary>
    /// Built anew on each use from the current piece, leaving out fruits already removed.
    /// </summary>
    static List<Fruit> Live => Game.pieceManager.GetCurrentPiece().GetAllFruits().Where(f => !f.IsRemove()).ToList();
    /// <summary>
    /// Inactive dots are included, so the count is the bar's size even while dots are hidden. Only
    /// children named SkillBlock count.
    /// </summary>
    static SpriteRenderer[] Dots => Game.skillUI.GetComponentsInChildren<SpriteRenderer>(true).Where(r => r.name.StartsWith("SkillBlock")).ToArray();
    /// <summary>
    /// Without the includeInactive flag only active knives are found, so Single() below means
    /// exactly one knife is shown.
    /// </summary>
    static Knife[] Knives => Game.knifeRoot.GetComponentsInChildren<Knife>();

    // Signs in, equips the weapon at the main menu and taps to start the level.
    static void Play(int weapon, int level = 4)
    {
        Host.Start();
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2");
        Host.Data.level.SetValue(level);
        Host.Save.SetWeaponEquiped(weapon);
        Host.Run("tap", "wait 1");
    }

    // Waits for play and a fruit still to cut where the throw goes (by default the knife's column, x = 0).
    static void Aim(Func<Vector3, bool> onPath = null)
    {
        // The default path is within 0.3 of x = 0 on either side.
        onPath ??= p => Math.Abs(p.x) < 0.3f;
        // Both waits stop after 600 frames, so a level that never starts or never brings a fruit
        // round does not hang. The asserts after them then fail.
        for (int i = 0; i < 600 && Game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
        for (int i = 0; i < 600 && !Live.Any(f => onPath(f.transform.position)); i++) EngineHost.Frame();
    }

    /// <summary>
    /// Copied in the OnKnifeEnd handler, so later changes to the knife do not reach the record. The
    /// time counts from just before the tap.
    /// </summary>
    record End(SkillBase skill, bool hit, int combo, Vector3 pos, float time);

    // One aimed tap, then `seconds` of play: the knives that ended their flight (as they were then) and the fruits cut.
    static (List<End> ends, int cuts) Throw(Func<Vector3, bool> onPath = null, float seconds = 0.6f, Action frame = null)
    {
        var ends = new List<End>();
        int cuts = 0;
        Aim(onPath);
        float t0 = Time.time;
        UnityAction<object> end = o => { var k = (Knife)o; ends.Add(new End(k.skill, k.hit, k.combo, k.transform.position, Time.time - t0)); };
        UnityAction<object> cut = f => cuts++;
        // The listeners go on before the tap, so a knife that ends in the tap's own frame is still
        // recorded.
        EventManager.StartListening(EVENT_TYPE.OnKnifeEnd, end);
        EventManager.StartListening(EVENT_TYPE.OnFruitCut, cut);
        Host.Run("tap");
        // This counts game time, not frames. The frame callback runs after every frame.
        for (float t = 0; t < seconds; t += Time.deltaTime) { EngineHost.Frame(); frame?.Invoke(); }
        // The same delegate instances are removed, so later throws never add to this throw's
        // lists.
        EventManager.StopListening(EVENT_TYPE.OnKnifeEnd, end);
        EventManager.StopListening(EVENT_TYPE.OnFruitCut, cut);
        return (ends, cuts);
    }

    static void Fill()
    {
        // A hit adds to the bar and a miss does not, so eight throws leave room for misses. A bar
        // not full after eight fails the test.
        for (int i = 0; i < 8 && !Bar.CheckSkillReady(); i++) Throw();
        Assert.True(Bar.CheckSkillReady());
    }

    // Fires the full bar: the bar is empty after, and the game goes on.
    static (List<End> ends, int cuts) Fire(Func<Vector3, bool> onPath = null, float seconds = 2f, Action frame = null)
    {
        var shot = Throw(onPath, seconds, frame);
        Assert.False(Bar.CheckSkillReady());
        Assert.NotEqual(GAME_STATUS.FAIL, Game.GetGameStatus);
        return shot;
    }

    // Sets the live fruits of the piece at these places on it (angle from the top, distance from the centre).
    static List<Fruit> Place(float[] angle, float[] r)
    {
        // Waits for play first, so the fruits set here are the ones on the piece in play.
        Settle();
        var live = Live;
        // Needs at least as many angles and distances as live fruits; extra entries are ignored.
        // Angles are in radians.
        for (int i = 0; i < live.Count; i++) { live[i].angle = angle[i]; live[i].r = r[i]; }
        return live;
    }

    static void Settle()
    {
        for (int i = 0; i < 600 && Game.GetGameStatus != GAME_STATUS.START; i++) EngineHost.Frame();
        Host.Run("wait 0.3");
    }

    [Fact]
    public void HitsFillTheBarTheSkillFiresOnlyWhenFullAndTheBarEmpties()
    {
        Play(11);                                          // SkillBig: energy 3, the knife x1.5
        SkillUI ui = Game.skillUI;
        Assert.Equal(3, Dots.Length);
        for (int hits = 1; hits <= 3; hits++)
        {
            Throw();
            Settle();
            Assert.Equal(hits == 3, Bar.CheckSkillReady());
            Assert.Equal(hits == 3, ui.skillEffect.activeSelf);
            Assert.Equal(hits == 3 ? 3 : hits, Dots.Count(d => d.sprite == (hits == 3 ? ui.dotFull : ui.dotNroaml)));
            Assert.Equal(hits == 3 ? 1.5f : 1f, Knives.Single().transform.localScale.x, 2);   // the waiting knife grows when the bar fills
        }
        int lit = -1;
        // lit stays -1 until the first frame after the tap and is then kept. It shows the bar
        // before the skill's own hit can light a dot again.
        var (ends, cuts) = Fire(frame: () => lit = lit < 0 ? Dots.Count(d => d.sprite != ui.dotGray) : lit);
        Assert.Equal(0, lit);                              // emptied by the tap
        End big = Assert.Single(ends);
        Assert.True(big.hit);
        // Every fruit the skill knife cuts adds to its combo, so one knife accounts for all the
        // cuts.
        Assert.Equal(big.combo, cuts);
        Settle();
        Assert.Equal(1, Dots.Count(d => d.sprite == ui.dotNroaml));   // the skill's own hit counts for the next bar
        Assert.False(ui.skillEffect.activeSelf);
        Assert.Equal(1f, Knives.Single().transform.localScale.x, 2);
    }

    [Fact]
    public void AWeaponWithoutSkillHasNoBarAndChangingWeaponBringsItsSkillAndKnife()
    {
        Host.Start();
        Host.Run("wait 1", "click Canvas/BasePanel/Panel/SingInMenuPanel/OKButton", "wait 2");
        Host.Save.SetWeaponEquiped(34);
        Host.Run("wait 0.2");
        Assert.IsType<SkillLegendLightning>(Bar.skill);
        Assert.Equal(4, Dots.Length);
        Assert.Equal("dao_34(Clone)", Knives.Single().name);
        Host.Save.SetWeaponEquiped(37);                    // the machine gun brings its fire effect, a weapon without skill puts it away
        Host.Save.SetWeaponEquiped(1);
        Host.Run("wait 0.2");
        // This is an exact type check, so a subclass of SkillBase fails it.
        Assert.Equal(typeof(SkillBase), Bar.skill.GetType());
        // Only an active fire effect fails the check. An inactive one may stay under the knife
        // root.
        Assert.DoesNotContain(Game.knifeRoot.Cast<Transform>(), t => t.name.StartsWith("kaihuo") && t.gameObject.activeSelf);
        Assert.Empty(Dots);
        Assert.Equal("dao_1(Clone)", Knives.Single().name);

        Host.Run("tap", "wait 1");
        for (int i = 0; i < 5; i++) Throw();
        Assert.True(Game.GetScore() >= 5);
        Assert.False(Bar.CheckSkillReady());
        Assert.False(Game.skillUI.skillEffect.activeSelf);
    }

    [Theory]
    [InlineData(12, 3)] [InlineData(31, 4)] [InlineData(32, 5)]                     // InRow: param1 knives in a row
    [InlineData(26, 2)] [InlineData(27, 3)]                                         // Parallel: side by side
    [InlineData(28, 2)] [InlineData(29, 3)] [InlineData(30, 4)]                     // Fan
    [InlineData(19, 9)]                                                             // Poker: 3 volleys of 3 cards
    public void AManyKnifeSkillThrowsItsKnivesAndTheyCut(int weapon, int knives)
    {
        Play(weapon);
        Fill();
        var (ends, cuts) = Fire();
        // Only knives of the current skill count.
        Assert.Equal(knives, ends.Count(k => k.skill == Bar.skill));
        Assert.Contains(ends, k => k.hit);
        Assert.True(cuts >= 1);
    }

    [Theory]
    [InlineData(15, 0.6f, 0f, -5f)]                    // Back: up to the top and back down
    [InlineData(16, 0.3f, 2f, 13f)]                    // Snake: zig-zag between x = -2 and 2
    [InlineData(33, 1.5f, 0f, 12f)]                    // LegendFan: slow flight, the fan animation for a sprite
    public void AOneKnifeSkillFliesItsWayAndCuts(int weapon, float seconds, float maxX, float endY)
    {
        Play(weapon);
        Fill();
        // the snake crosses the ring's centre going up-right: it meets the ring at about (-1.3, 1.5) and (1.3, 3.5)
        Func<Vector3, bool> onPath = weapon != 16 ? null : p => Math.Min((p - new Vector3(-1.3f, 1.5f)).magnitude, (p - new Vector3(1.3f, 3.5f)).magnitude) < 0.3f;
        float farX = 0;
        bool hidden = false;
        // Runs 0.3 s past the flight's expected end, so a knife ending up to 0.1 s late is still
        // recorded.
        var (ends, cuts) = Fire(onPath, seconds + 0.3f, () =>
        {
            // Checked every frame over all knives: farX is the widest |x| reached, and hidden
            // records whether any sprite was ever off.
            foreach (Knife k in Knives) { farX = Math.Max(farX, Math.Abs(k.transform.position.x)); hidden |= !k.spriteRenderer.enabled; }
        });
        End knife = Assert.Single(ends);
        Assert.True(knife.hit);
        Assert.Equal(knife.combo, cuts);
        Assert.InRange(knife.time, seconds, seconds + 0.1f);
        Assert.InRange(farX, maxX - 0.1f, maxX + 0.2f);
        Assert.Equal(endY, knife.pos.y, 1);
        Assert.Equal(weapon == 33, hidden);
    }

    [Theory]
    [InlineData(13, 2, 6)]                             // combo >= 3: +2 coins
    [InlineData(14, 0, 6 + 5)]                         // combo >= 3: +5 score
    public void AComboSkillPaysForThreeFruitsWithOneKnife(int weapon, int coins, int score)
    {
        Play(weapon, 6);                                   // pieces of 4, 5 and 5 fruits
        Fill();
        // three fruits in the knife's column (as a piece can hold them), the rest aside
        Assert.True(Place(new[] { 0, 0, Mathf.PI, Mathf.PI / 2, -Mathf.PI / 2 }, new[] { 1.6f, 0.4f, 1.4f, 1.6f, 1.6f }).Count >= 3);
        int coin0 = Host.Save.GetCoin(), score0 = Game.GetScore();
        // Every place counts as on the path: the fruits are already placed, so the tap need not
        // wait.
        var (ends, cuts) = Fire(p => true);
        Assert.Equal(3, ends.Single().combo);
        Assert.Equal(coin0 + coins, Host.Save.GetCoin());
        // Both weapons score 6 for this shot, and weapon 14 adds its 5 on top.
        Assert.Equal(score0 + score, Game.GetScore());
    }

    [Theory]
    [InlineData(34)] [InlineData(35)] [InlineData(36)] [InlineData(37)] [InlineData(38)]   // Lightning, Shotgun, Pistol, Machinegun, Beam
    public void AShootingWeaponShootsWithEveryTapAndItsSkillCuts(int weapon)
    {
        Play(weapon);
        for (int taps = 1; taps <= 4; taps++)
        {
            float top = -99;
            var shots = new List<float>();                 // when each volley's bullets come (the machine gun's two: 0.08 s apart)
            var was = new List<Transform>();
            var (ends, cuts) = Throw(frame: () =>
            {
                // DefaultIfEmpty keeps Max from throwing on a frame with no active knife.
                top = Math.Max(top, Knives.Select(k => k.transform.position.y).DefaultIfEmpty(-99).Max());
                var now = Game.knifeRoot.Cast<Transform>().Where(t => t.name.StartsWith("bullet(") && t.gameObject.activeSelf).ToList();
                // A bullet active now but not last frame marks a new volley.
                if (now.Except(was).Any()) shots.Add(Time.time);
                was = now;
            });
            // Needs at least two volleys seen within the throw window.
            if (weapon == 37) Assert.InRange(shots[1] - shots[0], 0.06f, 0.1f);
            Assert.True(cuts >= 1 && ends.Single().hit);   // the bullets or the bolt cut
            Assert.True(top <= -4.5f);                     // while the weapon stays at the bottom
            // These bars take four hits, so only the fourth tap fills one.
            Assert.Equal(taps == 4, Bar.CheckSkillReady());
        }
        // the wand's bolt: one fruit in its column, first on the piece; the others beside it, in reach of the chain or not
        if (weapon == 34) Assert.True(Place(new[] { 0, Mathf.PI / 2, -Mathf.PI / 2, 2.4f, -2.4f }, new[] { 1.6f, 1.6f, 1.6f, 2.6f, 2.6f }).Count >= 2);
        // The wand fires at once on the placed fruits. The others wait for a fruit at x = 0.
        var (skill, skillCuts) = Fire(weapon == 34 ? p => true : null);
        End shot = skill.Single();
        Assert.True(shot.hit);
        Assert.Equal(weapon is >= 35 and <= 37, shot.pos.y > 11);      // a gun has no skill shot: a full bar throws the gun itself
        Assert.Equal(shot.combo + (weapon == 34 ? 1 : 0), skillCuts);   // the big bolt's first fruit chains to one more, unscored
        Settle();
        Assert.True(Knives.Single().IsReady);              // a weapon waits for the next tap
    }
}
