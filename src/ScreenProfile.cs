/// <summary>
/// Screen with no behaviour; all four transition callbacks do nothing.
/// </summary>
public class ScreenProfile : ACEMonoBehaviour, IACEScreen
{
    public void OnScreenWillAppear(ACETransitionParameter transitionParam)
    {}

    public void OnScreenDidAppear(ACETransitionParameter transitionParam)
    {}

    public void OnScreenWillDisappear(ACETransitionParameter transitionParam)
    {}

    public void OnScreenDidDisappear(ACETransitionParameter transitionParam)
    {}
}
