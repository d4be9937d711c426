/*
 * Declares ad placement, gender and purchase-result enums with explicit values, and interfaces
 * that hand purchases to a processor and record their outcome.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }

    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }

    public enum PurchaseResolutionType
    {
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3,
    }

    /// <summary>
    /// A purchase exposes its product id and takes one PurchaseResolutionType through
    /// RecordResolution.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        string ProductId { get; }
        void RecordResolution(PurchaseResolutionType resolution);
    }

    public interface ICustomInAppPurchaseProcessor
    {
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }

    /// <summary>
    /// Checks a sku through IsValidPurchase and receives completed results.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
        bool IsValidPurchase(string sku);
        string AndroidPublicKey { get; }
    }

    public interface IInAppPurchaseResult
    {
        string ProductId { get; }
        void FinishPurchase();
    }
}
