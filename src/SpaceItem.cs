using UnityEngine;

/// <summary>
/// Item of the space game, collected when the bear touches it.
/// </summary>
public class SpaceItem : MonoBehaviour {

    public int coins = 1;

    bool collected;

    public void Activate()
    {
        if (collected)
        {
            return;
        }
        collected = true;

        SaveManager.coinsCount += coins;
        SoundManager.Instance.Coin();
        Destroy(gameObject);
    }
}
