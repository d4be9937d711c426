/*
 * Declares delegates and enums for a login, billing and purchase service: a protocol kind, a
 * result code, and callbacks for close and result messages.
 */
namespace FenvaVel
{
    public delegate void CMCloseDelegate();
    public delegate void CMMessageDelegate(ObraRo_RESULT result, string value, string message);

    public enum ObraRo_PROTOCOL
    {
        LOGIN,
        BILLING,
        PURCHASE_1,
        PURCHASE_2,
        SERVICE,
        FBLOGIN,
        ANNOUNCE,
        MAX,
    }

    /// <summary>
    /// MAX is 18, one past CANCEL at 17, equal to the member count above it.
    /// </summary>
    public enum ObraRo_RESULT
    {
        SUCCESS,
        PARAM_NOT_ENOUGH,
        TOKEN_ERROR,
        LOGIN_CHECK_ERROR,
        ACCOUNT_NOT_EXIST,
        SERVER_NUMBER_ERROR,
        PLATFORM_NOT_EXIST,
        ITEM_NOT_EXIST,
        ITEM_ERROR,
        ORDER_ALREADY_EXIST,
        ORDER_NOT_EXIST,
        ORDER_TOKEN_ERROR,
        CONVERT_ERROR,
        NOT_PUBLISH,
        FB_LOGIN,
        REGISTER_FAIL,
        LOGIN_FAIL,
        CANCEL,
        MAX,
    }
}
