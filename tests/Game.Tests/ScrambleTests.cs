/*
 * Checks that Scramble first shows other text, then settles on the given text and calls back
 * within the run time; the assembly attribute turns off parallel tests, since tests share static
 * engine state.
 */
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScrambleTests
{
    [Fact]
    public void ScrambleEndsWithTheGivenTextAndCallsBack()
    {
        EngineHost.Reset();
        var text = new GameObject("label").AddComponent<TextMeshProUGUI>();
        bool done = false;
        text.Scramble("COINS", 0.5f, 0.1f, () => done = true);
        Assert.NotEqual("COINS", text.text);
        EngineHost.Run(1f);
        Assert.Equal("COINS", text.text);
        Assert.True(done);
    }
}
