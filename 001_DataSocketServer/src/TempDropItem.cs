/// <summary>
/// One reward of a battle result: what kind it is and its item or stone template.
/// </summary>
public class TempDropItem
{
    public DropItemType itemType;
    public int templateId;
}
