/*
 * Builds the battle backdrop from the current stage's scene settings and scrolls it when the hero
 * walks. A LOAD_SCENE note runs LoadScene, which gets each of the three layers' bound textures
 * from TextureStore or has the store fetch them; a per-layer callback then applies the texture and
 * its sizing. A HERO_WALK note passes a duration in seconds to the far view and ground, which
 * scroll by themselves; the sky view is not walked here. m_scene must be set before any Loaded
 * callback runs, because each callback reads its layer's settings from it.
 */
using UnityEngine;

public class BattleSceneManager : MonoBehaviour
{
    public CircularTexture m_farView;
    public CircularTexture m_ground;
    public UITexture m_skyView;

    private BattleScene m_scene;

    private Vector3 m_skyViewOri;

    void Awake()
    {
        // Captured once so LoadedSkyView places the sky at origin plus offset, rather than adding
        // offsets on every load.
        m_skyViewOri = m_skyView.transform.localPosition;
    }

    void Start()
    {
        // Paired with the EraseNote calls in OnDestroy, which remove the same handler for each
        // note.
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.LOAD_SCENE, LoadScene);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.HERO_WALK, MoveScene);
    }

    void OnDestroy()
    {
        m_farView = null;
        m_ground = null;
        m_skyView = null;
        m_scene = null;
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.LOAD_SCENE, LoadScene);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.HERO_WALK, MoveScene);
    }

    private void LoadScene(params object[] objs)
    {
        LittleStageTemplate stage = BattleData.Ins.StageT;
        if (stage == null)
        {
            return;
        }
        m_scene = stage.m_battleScene;
        

        LoadBindTexture(m_scene.FarView.BindText, LoadedFarView);
        LoadBindTexture(m_scene.Ground.BindText, LoadedGround);
        LoadBindTexture(m_scene.SkyView.BindText, LoadedSkyView);
    }

    private void MoveScene(params object[] objs)
    {
        // The first note argument must be a boxed float; unboxing any other type throws.
        float second = (float)objs[0];
        m_farView.Walk(second);
        m_ground.Walk(second);
    }

    private void LoadBindTexture(BindTexture bt, LoadResourceEvent.CompleteCallback call)
    {
        // With no bind or no asset path the callback is never called, so that layer keeps whatever
        // it showed before.
        if (bt != null && bt.GetAssetPath() != null)
        {
            Texture tex = TextureStore.Instance.GetRes(bt.GetAssetPath()) as Texture;
            if (tex == null)
            {
                LoadResourceEvent res = new LoadResourceEvent(call);
                res.AddAsset(bt.GetAssetPath());
                TextureStore.Instance.PrepareThese(res);
            }
            else
            {
                call();
            }
        }
    }

    private void LoadedFarView()
    {
        Texture tex = TextureStore.Instance.GetRes(m_scene.FarView.BindText.GetAssetPath()) as Texture;
        m_farView.Init(tex, m_scene.FarView);
    }

    private void LoadedGround()
    {
        Texture tex = TextureStore.Instance.GetRes(m_scene.Ground.BindText.GetAssetPath()) as Texture;
        m_ground.Init(tex, m_scene.Ground);
    }

    private void LoadedSkyView()
    {
        SceneViewSetting setting = m_scene.SkyView;
        m_skyView.transform.localPosition = m_skyViewOri + setting.Offset;
        Texture tex = TextureStore.Instance.GetRes(setting.BindText.GetAssetPath()) as Texture;
        m_skyView.mainTexture = tex;
        m_skyView.width = setting.Width;
        m_skyView.height = setting.Height;
    }
}
