using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class Dbg : Play
{
    readonly ITestOutputHelper o; public Dbg(ITestOutputHelper o){this.o=o;}
    [Fact] public void D()
    {
        var sw = new System.IO.StringWriter(); System.Console.SetOut(sw);
        GameWorld world = StartRun();
        world.SetFishCount = 29;
        SliceFish(SpawnType.kRed);
        o.WriteLine("boss " + GameManager.Instance.IsBossBattle());
        for (int i = 0; i < 40; i++) { Frames(0.5f); var b = world.GetBoss; o.WriteLine(i + " " + (b == null ? "null" : b.StateController.CurrentState + " hp " + b.GetBossHP + " char " + world.character.StateController.CurrentState + " t " + world.GetTime)); }
        string s = sw.ToString(); o.WriteLine(s.Substring(System.Math.Max(0, s.Length-4000)));
    }
}
