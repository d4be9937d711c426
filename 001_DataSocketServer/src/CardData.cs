/*
 * Holds serializable card and gallery state for ProtectData persistence; the constructor starts
 * with empty lists, a zero gallery count and SVN2 at -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardData : ProtectData
{
    public int SVN2;
    public List<CardPacket> m_cards;
    public List<GalleryPacket> m_gallerys;
    public int galleryCount;
    public CardData()
    {
        SVN2 = -1;
        m_cards = new List<CardPacket>();
        m_gallerys = new List<GalleryPacket>();
        galleryCount = 0;
    }
}
