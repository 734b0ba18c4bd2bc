/*
 * Spawns a pet model for the gift item based on the current island. Island 2 gets model 4 and
 * island 4 gets model 6, each with its own fixed scale and position; any other island gets no pet.
 * OnAnimComplete plays the pet's happy motion when one exists.
 */
using UnityEngine;

public class GiftItemPetsController : MonoBehaviour
{
    GameObject currentGiftItemPet;

    void Awake()
    {
        switch (Global.islandData.islandId)
        {
            case 2:
                currentGiftItemPet = Instantiate(Pet.GetModel(4)) as GameObject;
                currentGiftItemPet.transform.localScale = 0.7f * Vector3.one;
                currentGiftItemPet.transform.localPosition = new Vector3(-0.053f, 0.200f, -0.005f);
                break;
            case 4:
                currentGiftItemPet = Instantiate(Pet.GetModel(6)) as GameObject;
                currentGiftItemPet.transform.localScale = 0.31f * Vector3.one;
                currentGiftItemPet.transform.localPosition =new Vector3(-0.109f, 0.321f, -0.009f);
                currentGiftItemPet.transform.localEulerAngles = Vector3.up * 55f;
                break;
            default:
                // Returning here leaves currentGiftItemPet null, which OnAnimComplete checks
                // before use.
                return;
        }

        // Passing false makes the scale, position and rotation set above local to this object.
        currentGiftItemPet.transform.SetParent(transform, false);
        currentGiftItemPet.SetActive(true);
    }

    public void OnAnimComplete()
    {
        if (currentGiftItemPet != null)
        {
            currentGiftItemPet.GetComponentInChildren<PetModel>().PlayHappyMotion();
        }
    }
}
