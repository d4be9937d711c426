/*
 * Contracts for a reusable list: units take an index, a packet and a state, and a view reports
 * scroll position, applies prefabs and sorts.
 */
using System.Collections;
using UnityEngine;

public interface IReuseListUnit<TPacket>
{
    void Apply(int a_index, TPacket a_packet, MonoBehaviour a_control, TPacketState a_state);
    void Apply(int a_index, TPacket a_packet, TPacketState a_state);
    void ApplyState(TPacketState a_state);
    bool verifyVisibility();
    int GetDataIndex();
}

public interface IReuseListView<TPacket>
{
    float GetCurMomentY();
    IEnumerator ItemIsInvisible(int itemNumber);
    void ApplyItemPrefab(GameObject a_object, int a_showNumMod);
    void Sort(int a_index, bool a_bReverse);
    bool GetSortReverse(int a_index);
}
