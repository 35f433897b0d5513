/*
 * States ViewMono reports; it holds Closing one frame before Closed unless reopened.
 */
namespace Architecture
{
    public enum ViewState
    {
        Opened,
        Closing,
        Closed
    }
}
