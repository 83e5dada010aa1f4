using System.IO;
using Xunit;

public class StartTests
{
    // The loading screen fetches each background texture, saves it in the data folder, then "Main" opens.
    [Fact]
    public void StartLoadsTexturesThenMain()
    {
        using (var s = new Session())
        {
            string screen = s.Do("wait 1.5", "screen");
            Assert.Contains("-- screen: Main", screen);
            Assert.Contains("verText: ver. 1.0.0", screen);
            Assert.Contains("[sound] helloClips", s.Output);
            foreach (string texture in Scenes.BackgroundTextures) Assert.True(File.Exists(Path.Combine(s.Data, texture)));
        }
    }
}
