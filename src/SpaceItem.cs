using UnityEngine;

/// <summary>
/// Item of the space game, collected when the bear touches it.
/// </summary>
public class SpaceItem : MonoBehaviour {

    public int coins = 1;

    public void Activate()
    {
        SaveManager.coinsCount += coins;
        SoundManager.Instance.Coin();
        Destroy(gameObject);
    }
}
