namespace UnityEngine
{
    /// <summary>
    /// Base of the game's settings assets: a ScriptableObject carrying the id it is looked up by.
    /// </summary>
    public class EditableObject : ScriptableObject
    {
        public int m_id;

        public int ID
        {
            get { return m_id; }
        }
    }
}
