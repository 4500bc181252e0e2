/// <summary>
/// Class <c>TutorialSliceInGamePlay</c> is the in-play slicing phase. Nothing starts this phase, so it has no steps.
/// </summary>
public class TutorialSliceInGamePlay : ITutorial
{
    public void Initialize()
    {
    }

    public void ReStart()
    {
    }

    public void Update(float dt)
    {
    }
}
