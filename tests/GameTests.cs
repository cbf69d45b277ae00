// Launch and saves, tutorial, play, continue, crystals, debug panel, console, safe values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tetris.Tests
{
    /// <summary>
    /// Tests share static engine, input and prefs state, so each one starts its own launch, and the
    /// assembly-wide setting in Game.cs keeps them from running in parallel.
    /// </summary>
    public class GameTests
    {
        [Fact]
        public void LaunchSavesEncryptedDefaultsKeepsThemRaisesTheVersionAndResetsOnRequest()
        {
            // GetTempFileName creates an empty file; the finally block switches prefs back to
            // memory before deleting it, so later tests never write there.
            string path = Path.GetTempFileName();
            try
            {
                PlayerPrefs.UseFile(path);
                Host.Launch(true);
                // Each line is key, tab, value as PlayerPrefs.Save writes it; the check below
                // fails if any stored value parses as a number or contains a comma, so no setting
                // appears as plain digits or a plain list.
                string[] values = File.ReadAllLines(path).Select(l => l.Split('\t')[1]).ToArray();
                Assert.True(values.Length >= 22);
                Assert.All(values, v => Assert.False(double.TryParse(v, out _) || v.Contains(',')));
                string[] keys = { "CounterSteps", "GameVersion", "FirstRun", "SoundEnable", "TotalSkins", "SpinnerIsUse", "Coins" };
                Assert.Equal(new[] { 4321, 1, 1, 1, 10, 1, 0 }, keys.Select(Game.Data));
                Assert.Equal("1,0,0,0,0,0,0,0,0,0", SavingData.GetStringData("OpenSkins"));

                // Lowering the stored version and changing coins, then reloading the same file,
                // checks that a second launch raises GameVersion back to 1 while Coins keep 7 and
                // FirstRun keeps 1.
                EncryptedPlayerPrefs.SetInt("GameVersion", 0);
                SavingData.SetData("Coins", 7);
                PlayerPrefs.UseFile(path);
                Host.Launch(true);
                Assert.Equal(new[] { 1, 7, 1 }, new[] { "GameVersion", "Coins", "FirstRun" }.Select(Game.Data));

                EngineLoop.Restart();
                // The scene builder sets _resetAllData before the loaded scene runs; after two
                // seconds of engine time GameVersion stays 1 but Coins drop back to 0.
                EngineLoop.RegisterScene(0, () =>
                {
                    Scene.Build();
                    GameObject.Find("GameController").GetComponent<GameController>()._resetAllData = true;
                });
                SceneManager.LoadScene(0);
                EngineLoop.Run(2f);
                Assert.Equal(new[] { 1, 0 }, new[] { "GameVersion", "Coins" }.Select(Game.Data));
            }
            finally
            {
                PlayerPrefs.UseFile(null);
                File.Delete(path);
            }
        }

        [Fact]
        public void FirstRunTutorialGoesThroughItsStepsByTapsAndSwipesThenClearsFirstRun()
        {
            // A fresh launch leaves FirstRun at its default of 1, as the first test shows, so Play
            // leads into the tutorial steps below.
            Game.Fresh();
            Game.Run("click Play", "tap", "swipe left 500", "wait 1");
            // A 500-unit swipe left takes the block all the way to column 0.
            Assert.Equal(0, WorldManager.Instance.MainBlock._xPos);
            Game.Run("tap", "wait 3");
            Assert.Equal(1, Game.Blocks[0, 0]._value);
            Game.Run("swipe right 500", "wait 1");
            // A 500-unit swipe right reaches column 4, the last of the default five columns that
            // the debug panel test resets to.
            Assert.Equal(4, WorldManager.Instance.MainBlock._xPos);
            // FirstRun stays 1 through the earlier steps and only clears after the final tap.
            Assert.Equal(1, Game.Data("FirstRun"));
            Game.Run("tap", "wait 3");
            Assert.Equal(0, Game.Data("FirstRun"));
            Assert.Equal(EGameState.Game, GameController.Instance.GameState);
            Assert.All(Game.Blocks.Cast<WorldManager.Block>(), b => Assert.Equal(0, b._value));
            Color done = ColorManager.Instance._TutorialColors[1];
            // Every check sprite ends with the second tutorial colour, the one the test treats as
            // done.
            Assert.All(Game.Field<UISprite[]>(Tutorial.Instance, "_checkSprites"), s => Assert.Equal(done, s.color));
        }

        [Fact]
        public void PlayMovesDropsChainsMergesEndsWhenTheTopIsTakenKeepsTheBestScoreAndRestarts()
        {
            Game.Play();
            WorldManager world = WorldManager.Instance;
            world.MainBlock._value = 3;
            Game.Run("swipe left 300");
            // Blocks that are not moved land in column 2 (see the continue test), so this 300-unit
            // swipe shifted the block by one column.
            Assert.Equal(1, world.MainBlock._xPos);
            Game.Run("tap", "wait 0.5");
            Assert.Equal(3, Game.Blocks[0, 1]._value);
            // Both 1s land above the 3 in column 1 and the second joins the first into a 2, which
            // gives a score of 4.
            Game.Drop(1, "left");
            Game.Drop(1, "left");
            Assert.Equal(4, GUIController.Instance.Score);
            // The dropped 2 joins the 2 into a 3, which then joins the 3 below into a 4, so a
            // single 4 is left at the bottom and the cell above is empty.
            Game.Drop(2, "left");
            Assert.Equal(new[] { 0, 4, 0, 0, 0 }, Game.Values(0));
            Assert.Equal(0, Game.Blocks[1, 1]._value);
            Assert.Equal(28, GUIController.Instance.Score);

            // Alternating 1 and 2 keeps stacked neighbours unequal, so nothing merges; seven
            // blocks fill column 2 of the seven-row field, and the game ends only after the last
            // one.
            for (int i = 0; i < 7; i++)
            {
                Assert.Equal(EGameState.Game, GameController.Instance.GameState);
                Game.Drop(1 + i % 2);
            }
            Assert.Equal(EGameState.GameOver, GameController.Instance.GameState);
            // The best score and its label keep the 28 reached before the game ended.
            Assert.Equal(28, Game.Data("BestScore"));
            Assert.Equal("28", Game.Find("BestScore").GetComponent<UILabel>().text);

            Game.Run("click Restart");
            Assert.Equal(EGameState.Game, GameController.Instance.GameState);
            Assert.Equal(0, GUIController.Instance.Score);
            Assert.All(Game.Blocks.Cast<WorldManager.Block>(), b => Assert.Equal(0, b._value));
            Assert.True(world.MainBlock._transform.gameObject.activeSelf);
        }

        [Fact]
        public void ContinuePlaysOnWithTheSavedFieldAndScoreAfterANewLaunchUntilGameOverWipesIt()
        {
            Game.Play();
            // A single landed block is enough to set SaveIsAvailable.
            Game.Drop(1);
            Assert.Equal(1, Game.Data("SaveIsAvailable"));
            Game.Drop(1);
            // Host.Launch is called directly instead of Game.Fresh, so PlayerPrefs.UseFile(null)
            // doesn't run and clear the saved values; Play then restores the 2 from the two merged
            // 1s and the score of 4.
            Host.Launch(true);
            Game.Run("click Play");
            Assert.Equal(4, GUIController.Instance.Score);
            Assert.Equal(new[] { 0, 0, 2, 0, 0 }, Game.Values(0));
            // With the top middle cell taken the next block has no room, and ending the game this
            // way clears SaveIsAvailable.
            Game.EndGame();
            Assert.Equal(0, Game.Data("SaveIsAvailable"));
        }

        [Fact]
        public void CrystalsSpreadAroundTheStartPointFlyToTheCounterAndAddTheExactValue()
        {
            Game.Fresh();
            CrystallManager manager = CrystallManager.Instance;
            bool done = false;
            // Four crystals share a total of 25 and start far from the origin; the callback only
            // flips a flag so the test can see it ran.
            manager.CreateCrystalls(() => done = true, 25, new Vector2(3000f, 3000f), 4);
            Crystall[] crystals = Game.Field<List<Crystall>>(manager, "_crystallsOnField").ToArray();
            Assert.Equal(4, crystals.Length);
            foreach (Crystall crystal in crystals)
            {
                Vector3 target = crystal.GetComponent<TweenPosition>().to;
                // Each tween target must lie within 500 units of the origin on x and y.
                Assert.InRange(target.x, -500f, 500f);
                Assert.InRange(target.y, -500f, 500f);
            }
            Game.Run("wait 4");
            Assert.True(done);
            // Four seconds later the callback has run and the coins are exactly 25, even though 25
            // doesn't split evenly into four crystals.
            Assert.Equal(25, Game.Coins);
            // Every crystal ends up under the CrystalCollector object.
            Assert.All(crystals, c => Assert.Equal("CrystalCollector", c.transform.parent.name));
        }

        [Fact]
        public void DebugPanelOpensOnFiveTapsSetsFieldAndSpeedIgnoresNonNumbersAndResets()
        {
            string[] taps = Enumerable.Repeat("click SettingsArea", 5).ToArray();
            Game.Fresh();
            SavingData.SetData("FirstRun", 0);
            // Game.Find searches all objects, including inactive ones, so it finds the hidden
            // panel that GameObject.Find would miss.
            GameObject panel = Game.Find("DebugPanel");
            // Four taps leave the panel closed; the fifth tap opens it.
            Game.Run(taps.Skip(1).ToArray());
            Assert.False(panel.activeSelf);
            Game.Run("click SettingsArea");
            Assert.True(panel.activeSelf);
            // "many" is not a number, so the rows stay at 7 and no line of the captured output
            // contains "Error".
            Assert.DoesNotContain("Error", Game.Output("type Columns 6", "type Rows many", "type SpeedIncreaseStart 1",
                "type SpeedIncreseSteps 1", "type SpeedAdditionValue 2", "click SettingsClose"));
            Assert.False(panel.activeSelf);
            Assert.Equal(new[] { 7, 6 }, new[] { Game.Blocks.GetLength(0), Game.Blocks.GetLength(1) });
            Assert.Equal(7, Game.Data("FieldROWS"));

            Game.Run("click Play");
            Game.Drop(1);
            // With the speed settings typed above, the speed is 3 after the first landing and 4
            // after the second.
            Assert.Equal(3f, Game.Field<float>(WorldManager.Instance, "_speed"));
            Game.Drop(2);
            Assert.Equal(4f, Game.Field<float>(WorldManager.Instance, "_speed"));

            Host.Launch(true);
            // After a relaunch the panel opens again on five taps, and Reset returns the columns
            // and speed settings to 5, 10 and 5.
            Game.Run(taps);
            Game.Run("click SettingsReset", "click SettingsClose");
            Assert.Equal(5, Game.Blocks.GetLength(1));
            Assert.Equal(new[] { 5, 10, 5 }, new[] { "FieldColumns", "SpeedIncreaseStart", "SpeedIncreaseSteps" }.Select(Game.Data));

            Game.Fresh(false);
            SavingData.SetData("FirstRun", 0);
            // In a non-test build five taps print the mediation message once, a second five print
            // nothing, the panel stays closed and ReleaseBuild is stored as 1.
            Assert.Contains("mediation test suite", Game.Output(taps));
            Assert.DoesNotContain("mediation test suite", Game.Output(taps));
            Assert.False(Game.Find("DebugPanel").activeSelf);
            Assert.Equal(1, Game.Data("ReleaseBuild"));
        }

        [Fact]
        public void ConsoleRunsAllTwelveCommands()
        {
            Game.Fresh();
            Game.Run("wait 0.1");
            // Help lines are recognised by " - " between the name and its description; exactly
            // twelve are expected.
            string[] help = Game.Output("console help").Split('\n').Where(l => l.Contains(" - ")).ToArray();
            Assert.Equal(12, help.Length);
            Func<string, string> about = name => help.Single(l => l.StartsWith(name + " - "));
            Assert.NotEqual(about("SetSwipeDeltaPosition").Split(" - ")[1], about("AddCrystalls").Split(" - ")[1]);

            string output = Game.Output("console AddCrystalls 300", "console SetOpenSkin 1");
            // Opening a skin from the menu shows the MenuNewSkin panel.
            Assert.True(Game.Find("MenuNewSkin").activeSelf);
            output += Game.Output("console SetValueBlocksOnField", "console SetOpenSkin 99");
            // After the bottom row is filled and SetOpenSkin 99 runs, neither new-skin panel is
            // showing.
            Assert.False(Game.Find("MenuNewSkin").activeSelf || Game.Find("GameOverNewSkin").activeSelf);
            Assert.Equal(300, Game.Coins);
            Assert.Equal(new[] { 13, 13, 13, 13, 13 }, Game.Values(0));
            // All ten skins are open, each stored as "1" in the comma-separated list.
            Assert.Equal(string.Join(",", Enumerable.Repeat("1", 10)), SavingData.GetStringData("OpenSkins"));
            WorldManager.Instance.SkinNumber = 3;
            output += Game.Output("console SetOpenSkin 1", "console SetTimeScale 2", "console SetSwipeDeltaPosition 300",
                "console MediationTest", "console KetchappSquareShow 10 20", "console KetchappSquareHide",
                "console KetchappSquareShowWOPosition", "console SetDigitOnSkin", "console GetScreenResolution");
            // Opening skin 1 again moves the chosen skin from 3 back to 0.
            Assert.Equal(0, WorldManager.Instance.SkinNumber);
            Assert.Equal(2f, Time.timeScale);
            Assert.Equal(300f, Game.Field<float>(InputController.Instance, "_swipeDeltaPosition"));
            Assert.Equal("1024", Game.Find("SkinLabel").GetComponent<UILabel>().text);
            // "1920 * 1080" matches this stub's Screen, with the height printed first.
            foreach (string print in new[] { "mediation test suite", "shown at (10, 20)", "square removed", "ket chappshow", "1920 * 1080" })
            {
                Assert.Contains(print, output);
            }

            GameController before = GameController.Instance;
            output += Game.Output("console ResetAllData");
            // ResetAllData leads to a new GameController instance, with Coins back to 0 and
            // FirstRun back to 1.
            Assert.NotSame(before, GameController.Instance);
            Assert.Equal(new[] { 0, 1 }, new[] { "Coins", "FirstRun" }.Select(Game.Data));
            // Output from every console command above is checked together, so no command may print
            // an error or an unknown or wrong command message.
            Assert.DoesNotContain("Error", output);
            Assert.DoesNotContain("Unknown", output);
            Assert.DoesNotContain("Wrong", output);
        }

        [Fact]
        public void SafeIntAndSafeFloatKeepValuesWithAnOffsetAddSubtractAndDispose()
        {
            EncryptedVariables.SafeInt a = new EncryptedVariables.SafeInt(50);
            EncryptedVariables.SafeInt b = new EncryptedVariables.SafeInt(30);
            // The stored field holds the real value plus the offset, and GetValue takes the offset
            // back out.
            Assert.Equal(50 + Game.Field<int>(a, "offset"), Game.Field<int>(a, "value"));
            int[] stored = Enumerable.Range(0, 5).Select(i => Game.Field<int>(new EncryptedVariables.SafeInt(50), "value")).ToArray();
            // At least one of five new SafeInts stores something other than 50, so the offset is
            // not always zero.
            Assert.Contains(stored, v => v != 50);
            Assert.Equal(new[] { 50, 80, 20 }, new[] { a.GetValue(), (a + b).GetValue(), (a - b).GetValue() });

            // Adding two SafeFloats keeps the same rule: the stored value equals 3.75 plus the
            // sum's own offset.
            EncryptedVariables.SafeFloat f = new EncryptedVariables.SafeFloat(1.5f) + new EncryptedVariables.SafeFloat(2.25f);
            Assert.Equal(3.75f + Game.Field<float>(f, "offset"), Game.Field<float>(f, "value"));
            Assert.Equal(3.75f, f.GetValue());

            a.Dispose();
            f.Dispose();
            // Dispose sets both the value read back and the stored field to zero.
            Assert.Equal(new[] { 0, 0 }, new[] { a.GetValue(), Game.Field<int>(a, "value") });
            Assert.Equal(0f, f.GetValue());
        }
    }
}
