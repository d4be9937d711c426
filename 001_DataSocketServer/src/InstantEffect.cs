/*
 * Base asset for one-shot skill effects; each subclass does its work in Execute.
 */
using UnityEngine;

[System.Serializable]
public abstract class InstantEffect : ScriptableObject {
    public abstract void Execute(HeroParam owner);
}
