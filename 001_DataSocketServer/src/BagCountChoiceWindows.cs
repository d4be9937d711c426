/// <summary>
/// Chooses how many of an owned item to use, up to the amount owned.
/// </summary>
public class BagCountChoiceWindows : CountChoiceWindows
{
    public void Apply(ItemTemplate a_item, int a_amount, MessageResponse a_accept = null, MessageResponse a_reject = null)
    {
        UnitName.SetUp(a_item.Desc);
        m_max = a_amount;
        maxRedAtCount = true;
        m_count = 1;
        m_costeach = 1;

        Count.text = m_count.ToString();
        Total.text = (m_count * m_costeach).ToString();
        UpdateColor();

        TotalIcon.LoadedBindAtlas(a_item.Desc);

        AcceptResponse = a_accept;
        RejectResponse = a_reject;
        gameObject.SetActive(true);
    }
}
