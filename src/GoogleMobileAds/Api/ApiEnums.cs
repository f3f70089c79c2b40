/*
 * Declares ad placement positions, request gender values, native ad kinds and the four possible
 * outcomes of an in-app purchase.
 */
namespace GoogleMobileAds.Api {
    public enum AdPosition {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6
    }

    public enum Gender {
        Unknown = 0,
        Male = 1,
        Female = 2
    }

    public enum NativeAdType {
        /// <summary>
        /// Only a custom template kind exists.
        /// </summary>
        CustomTemplate = 0
    }

    public enum PurchaseResolutionType {
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3
    }
}
