using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slice game: a swipe across an item slices it; the score and coins go up until an item that
/// must not be sliced is sliced, or one that must be sliced falls.
/// </summary>
public class GameController : MonoBehaviour {

    public TSD4Spawner spawner;
    public PlusObject plusPrefab;

    /// <summary>
    /// Points sampled along a swipe between two frames.
    /// </summary>
    const int swipeSteps = 10;

    Vector3 prevPointer;
    bool gameOver;

    /// <summary>
    /// Items already sliced and pieces made during this frame; a destroyed object lives until
    /// the frame ends.
    /// </summary>
    HashSet<GameObject> slicedThisFrame = new HashSet<GameObject>();

    void Start()
    {
        TSD4ScoreModel.instance.primarySlices = 0;
        TSD4ScoreModel.instance.secondarySlices = 0;
        TSD4ScoreModel.instance.missed = 0;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            prevPointer = Input.mousePosition;
        }

        if (!Input.GetMouseButton(0))
        {
            return;
        }

        Vector3 pointer = Input.mousePosition;
        float dx = pointer.x - prevPointer.x;
        float dy = pointer.y - prevPointer.y;

        if (!gameOver && (dx != 0f || dy != 0f))
        {
            // The cut's normal lies in the XY plane, across the swipe.
            float length = (float)System.Math.Sqrt(dx * dx + dy * dy);
            Vector3 normal = new Vector3(-dy / length, dx / length, 0f);

            slicedThisFrame.Clear();
            for (int i = 1; i <= swipeSteps && !gameOver; i++)
            {
                float t = (float)i / swipeSteps;
                Vector3 point = new Vector3(prevPointer.x + dx * t, prevPointer.y + dy * t, 0f);
                SliceAt(point, normal);
            }
        }

        prevPointer = pointer;
    }

    void SliceAt(Vector3 screenPoint, Vector3 normal)
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        if (!Physics.Raycast(ray, out hit) || hit.collider == null)
        {
            return;
        }

        GameObject go = hit.collider.gameObject;
        if (slicedThisFrame.Contains(go))
        {
            return;
        }

        SliceItem item = go.GetComponent<SliceItem>();
        if (item == null || !item.enabled)
        {
            return;
        }

        slicedThisFrame.Add(go);
        item.Slice();

        if (gameOver)
        {
            return;
        }

        GameObject[] pieces = Slicer.Slice(go, hit.point, normal);
        foreach (GameObject piece in pieces)
        {
            slicedThisFrame.Add(piece);
            // A piece is no longer an item: it neither scores nor ends the round.
            SliceItem pieceItem = piece.GetComponent<SliceItem>();
            if (pieceItem != null)
            {
                pieceItem.enabled = false;
                Destroy(pieceItem);
            }
            piece.AddComponent<TSD4Fate>();
        }
    }

    public void AddScore(int score, int coins, GameObject item)
    {
        TSD4ScoreModel.instance.primarySlices += score;
        SaveManager.coinsCount += coins;

        GameObject plus = Instantiate(plusPrefab.gameObject, item.transform.position, plusPrefab.transform.rotation);
        plus.GetComponent<PlusObject>().SetText("+" + score);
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

        int score = TSD4ScoreModel.instance.slices;
        int best = SaveManager.GetGameScore(1);
        if (score > best)
        {
            SaveManager.SetGameScore(1, score);
            best = score;
        }

        if (LeaderboardManager.Instance != null)
        {
            LeaderboardManager.Instance.ReportGameScore(0);
        }
        Windows.GetWindow<WindowGameOver>().OpenWindow(score, best);
    }
}
