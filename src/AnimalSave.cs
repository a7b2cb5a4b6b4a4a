/*
 * Serializable save entry for one animal: its name and an isHunter flag.
 */
using System;

[Serializable]
public class AnimalSave
{
    public string name;
    public bool isHunter;
}
