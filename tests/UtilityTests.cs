using UnityEngine;
using Xunit;

public class UtilityTests : GameTest
{
    // J56: the flipbook shows the textures of its Resources folder one after another, and loops.
    [Fact]
    public void VideoPlayerShowsFramesInOrderAndLoops()
    {
        var frames = new[] { new Texture { name = "f0" }, new Texture { name = "f1" } };
        Resources.Register("intro_film", frames);
        VideoPlayer player = null;
        Engine.Build(() =>
        {
            var go = new GameObject("screen", typeof(MeshRenderer));
            player = go.AddComponent<VideoPlayer>();
            player.imageFolderName = "intro_film";
            player.Film = false;
            player.PictureRateInSeconds = 0.5f;
            player.MakeTexture = true;
            player.loop = true;
        });
        var renderer = player.GetComponent<Renderer>();
        Engine.Frame();
        Assert.Same(frames[0], renderer.material.mainTexture);
        Engine.Run(0.55f);
        Assert.Same(frames[1], renderer.material.mainTexture);
        Engine.Run(0.55f);
        Assert.Same(frames[0], renderer.material.mainTexture);
    }
}
