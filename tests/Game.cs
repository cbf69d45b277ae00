// Shared helpers: fresh launches, commands, captured output, private fields.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tetris.Tests
{
    internal static class Game
    {
        /// <summary>
        /// A first launch on empty prefs kept in memory
        /// </summary>
        public static void Fresh(bool testBuild = true, Action beforeStart = null)
        {
            PlayerPrefs.UseFile(null);
            Host.Launch(testBuild, beforeStart);
        }

        /// <summary>
        /// A fresh launch past the tutorial, then Play
        /// </summary>
        public static void Play()
        {
            Fresh();
            SavingData.SetData("FirstRun", 0);
            Run("click Play");
        }

        public static void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Execute(line);
            }
        }

        public static string Output(params string[] lines)
        {
            TextWriter console = Console.Out;
            StringWriter text = new StringWriter();
            Console.SetOut(text);
            try
            {
                Run(lines);
            }
            finally
            {
                Console.SetOut(console);
            }
            return text.ToString();
        }

        /// <summary>
        /// The falling block gets the value (a power of two), moves, drops and lands
        /// </summary>
        public static void Drop(int value, params string[] moves)
        {
            WorldManager.Instance.MainBlock._value = value;
            Run(moves);
            Run("down", "wait 0.5");
        }

        /// <summary>
        /// A new field whose top middle cell is taken, so the next block has no room
        /// </summary>
        public static void EndGame()
        {
            WorldManager world = WorldManager.Instance;
            int[,] values = new int[world.FieldRows, world.FieldColumns];
            values[world.FieldRows - 1, world.FieldColumns / 2] = 1;
            world.LoadField(values);
        }

        public static int Data(string key)
        {
            return SavingData.GetData(key);
        }

        public static int Coins
        {
            get { return SavingData.GetData("Coins"); }
        }

        public static WorldManager.Block[,] Blocks
        {
            get { return Field<WorldManager.Block[,]>(WorldManager.Instance, "_blocks"); }
        }

        public static int[] Values(int row)
        {
            WorldManager.Block[,] blocks = Blocks;
            return Enumerable.Range(0, blocks.GetLength(1)).Select(c => blocks[row, c]._value).ToArray();
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static GameObject Find(string name)
        {
            return EngineLoop.Objects.First(o => o.name == name);
        }
    }
}
