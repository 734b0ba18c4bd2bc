/*
 * Destroys its own GameObject when enabled while the game is on the login screen.
 */
using UnityEngine;

public class UIQuitLogout : MonoBehaviour
{
    void OnEnable()
    {
        if (Global.gameStatus == GameStatus.Login)
            Destroy(gameObject);
    }
}
