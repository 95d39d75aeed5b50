// Host example standing in for Unity's player: loads the first scene, then runs one typed command and one frame per line.
using System;
using UnityEngine;

namespace TorvaVia.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Setup();
            Runner.LoadScene(args.Length > 0 ? args[0] : "Start");

            string theLine;
            while (null != (theLine = Console.ReadLine()))
            {
                if (!Host.Execute(theLine, Console.Out))
                {
                    break;
                }
            }
        }
    }
}
