namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// A page of the media viewer: the host calls OnMoveIntoFoV when the page becomes the one in
    /// view and OnMoveOutOfFoV when it leaves, so only the page in view plays.
    /// </summary>
    public interface IFragmentVisibilityLifecycle
    {
        void OnMoveIntoFoV();

        void OnMoveOutOfFoV();
    }
}
