/*
 * Gallery packet that holds a single list of ints.
 */
using System.Collections.Generic;

public struct CompressGalleryPacket {
	
	public List<int>	c;
}
