using System;

/// <summary>
/// A link to another template by its ID; Get looks it up in the storage of that template type.
/// </summary>
[Serializable]
public class BindTemplateObject<T> where T : TemplateObject
{
    public int ID;

    public T Get()
    {
        StorageObject<T> storage = DataManager.instance.GetStorageOf(typeof(T)) as StorageObject<T>;
        return storage == null ? null : storage.GetAt(ID);
    }
}
