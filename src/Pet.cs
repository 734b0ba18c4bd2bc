using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's pets: the ids gained and the pet models.
/// </summary>
public static class Pet
{
    public static List<int> gained = new List<int>();

    public static void GainPet(int petId)
    {
        gained.Add(petId);
        EventCenter.Invoke("GainPet", petId);
    }

    public static GameObject GetModel(int petId)
    {
        return Resources.Load<GameObject>("Prefabs/Pet/Pet" + petId);
    }
}
