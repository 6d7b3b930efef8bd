/*
 * Lists an order's stages: sending, submission, fills, cancellation and rejection.
 */
namespace Fenvivia
{
    public enum WashOrderStatus
    {
        None,
        CancelSending,  // (台灣)不確定是否取消成功
        Canceled,  // (台灣)取消成功
        NewOrderSending, // (台灣)新單正在傳送, 不確定是否成功
        PreSubmitted,
        Submitted,
        PartialFilled,
        FullFilled,
        Rejected
    }
}
