/// <summary>
/// Identifies a gallery card for the faith panel; ordering and equality look only at template,
/// ignoring id and type.
/// </summary>
public struct GalleryStruct : System.IComparable<GalleryStruct>, System.IEquatable<GalleryStruct> {
	public int id;
	public int template;
	public FaithDef type;

	public int CompareTo(GalleryStruct b) {
		return template.CompareTo(b.template);
	}

	public bool Equals(GalleryStruct other) {
		return template.Equals(other.template);
	}
}
