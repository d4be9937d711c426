/*
 * Shows a monster's faith, its defence and an optional AI description, then resizes the background
 * to fit. ShowStuff picks one of two defence displays, fills the AI section through ShowAI, and
 * then calls AdjustHeight. That order matters, because AdjustHeight reads the active state of
 * aiRoot that ShowAI sets.
 */
using UnityEngine;

public class MonsterInfoDialog : BaseDialog
{
    public UISprite bg;
    public UISprite faithSprite;

	public UILabel oriDef;
	public GameObject compareDef;
    public UILabel comDef0;
    public UILabel comDef1;

    public GameObject aiRoot;
    public BindAtlasLoader aiIcon;
    public UILabel aiName;
    public UILabel aiDesc;
    public int baseHeight;

    public MonsterUI mob;

    protected override void ClearAll()
    {
        bg = null;
        faithSprite = null;
        oriDef = null;
        compareDef = null;
        comDef0 = null;
        comDef1 = null;
        aiRoot = null;
        aiIcon = null;
        aiName = null;
        aiDesc = null;
    }

    protected override void ShowStuff()
    {
        faithSprite.spriteName = string.Format("Faith{0}", Define.FaithColorStr(mob.Faith));
        // Both defence displays are hidden first so that exactly one of them is turned back on
        // below.
        oriDef.gameObject.SetActive(false);
        compareDef.gameObject.SetActive(false);

        int def0 = mob.Template.Def;
        int def1 = mob.Def;

        // For example, a template Def of 50 and a current Def of 50 shows the single label "50",
        // while a current Def of 65 shows "50" and "65" side by side.
        if (def0 == def1)
        {
            oriDef.gameObject.SetActive(true);
            oriDef.text = def0.ToString();
        }
        else
        {
            compareDef.gameObject.SetActive(true);
            comDef0.text = def0.ToString();
            comDef1.text = def1.ToString();
        }

        ShowAI(mob.AITemplate);

        AdjustHeight();
    }

    private void ShowAI(MonsterAITemplate ai)
    {
        // The active state is set before the null return so that AdjustHeight can see whether the
        // AI section is shown.
        aiRoot.gameObject.SetActive(ai != null);

        if (ai == null) { return; }

        // The icon is shown only when the atlas is set and the sprite name is not empty.
        if (ai.Desc.m_atlas != null && ai.Desc.SpriteName.Length > 0)
        {
            aiIcon.gameObject.SetActive(true);
            aiIcon.LoadedBindAtlas(ai.Desc);
        }
        else
        {
            aiIcon.gameObject.SetActive(false);
        }

        aiName.text = ai.Desc.Name;
        aiDesc.text = ai.Desc.Comment;
    }

    private void AdjustHeight()
    {
        // The height starts again from baseHeight on every opening so the AI extra does not pile
        // up. For example, 200 plus label heights 30 and 60 plus 10 gives 300.
        bg.height = baseHeight;
        aiRoot.transform.localPosition = Vector3.zero;
        if (aiRoot.activeSelf)
        {
            bg.height += aiName.height + aiDesc.height + 10;
        }
    }

    public void Close()
    {
        Hide();
    }
}
