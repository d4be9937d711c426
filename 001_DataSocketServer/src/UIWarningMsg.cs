using System;

/// <summary>
/// Texts of one warning box: title, content and an optional second line (empty tag: none).
/// </summary>
[Serializable]
public class UIWarningMsg
{
    public DesName title = new DesName();
    public DesName content = new DesName();
    public DesName sub_content = new DesName();
}
