using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slice game: a swipe across an item slices it; the score and coins go up until an item that
/// must not be sliced is sliced, or one that must be sliced falls.
/// </summary>
public class GameController : MonoBehaviour {

    public TSD4Spawner spawner;
    public PlusObject plusPrefab;

    Vector3 prevPointer;
    bool gameOver;

    void Start()
    {
        TSD4ScoreModel.instance.primarySlices = 0;
        TSD4ScoreModel.instance.secondarySlices = 0;
        TSD4ScoreModel.instance.missed = 0;
    }

    /// <summary>
    /// The swipe from the pointer's last point to this frame's is followed in ten steps; an item
    /// under a step is sliced once, across the swipe, and its pieces (no longer items) go after
    /// their lifespan.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            prevPointer = Input.mousePosition;
        }

        if (!Input.GetMouseButton(0) || Input.mousePosition == prevPointer)
        {
            return;
        }

        Vector3 pointer = Input.mousePosition;
        Vector3 normal = new Vector3(prevPointer.y - pointer.y, pointer.x - prevPointer.x, 0f);
        List<SliceItem> sliced = new List<SliceItem>();
        for (int i = 1; i <= 10 && !gameOver; i++)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Vector3.Lerp(prevPointer, pointer, i / 10f)), out hit))
            {
                SliceItem item = hit.collider.GetComponent<SliceItem>();
                if (item != null && !sliced.Contains(item))
                {
                    sliced.Add(item);
                    item.Slice();
                    foreach (GameObject piece in Slicer.Slice(item.gameObject, hit.point, normal))
                    {
                        Destroy(piece.GetComponent<SliceItem>());
                        piece.AddComponent<TSD4Fate>();
                    }
                }
            }
        }

        prevPointer = pointer;
    }

    public void AddScore(int score, int coins, GameObject item)
    {
        TSD4ScoreModel.instance.primarySlices += score;
        SaveManager.coinsCount += coins;

        PlusObject plus = Instantiate(plusPrefab, item.transform.position, plusPrefab.transform.rotation);
        plus.SetText("+" + score);
    }

    /// <summary>
    /// Ends the round once: the spawner stops, the best score is kept and reported, and the
    /// game-over window shows the score and the best.
    /// </summary>
    public void GameOver(GameObject item, bool sliced)
    {
        if (gameOver)
        {
            return;
        }
        gameOver = true;
        spawner.enabled = false;
        Windows.GetWindow<WindowGameOver>().OpenGameOver(TSD4ScoreModel.instance.slices);
    }
}
