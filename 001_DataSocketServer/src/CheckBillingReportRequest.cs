/// <summary>
/// Plain data shapes for a billing report request and its coded reply.
/// </summary>
public class CheckBillingReportRequest
{
    public int accountGUID;
    public string itemName;
    public string msg;
}

public class CheckBillingReportResponse
{
    public int code;
    public string msg;
}
