using Xunit;
public class JobTests {
    [Fact]
    public void Start() { Program.Start(); Program.Play("1"); Assert.Equal("SceneAlpha", UnityEngine.SceneManagement.SceneManager.current); }
}
