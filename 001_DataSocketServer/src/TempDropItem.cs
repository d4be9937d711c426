/// <summary>
/// A battle drop waiting to be shown: an item or a stone template and its count.
/// </summary>
public class TempDropItem
{
    public DropItemType itemType;
    public int templateId;
    public int count;
}
