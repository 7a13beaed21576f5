/*
 * Builds one cell per game round from CellPrefab in a grid of PerColumn rows per column and widens
 * its own RectTransform to fit. It tags each cell with the Phantom, its round number, and whether
 * it is the last round or a visible one. Cells are kept in _cells so that Generate can replace
 * them and RotateAllChild can turn them.
 */
using System.Collections.Generic;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;

public class PhantomTurnsController : MonoBehaviour {
    public Phantom Phantom;
    public GameObject CellPrefab;
    public float FromLeft = 53f;
    public float FromTop = 133f;
    public float SpaceBetween = 88f;

    public int PerColumn = 4;

    private List<GameObject> _cells = new List<GameObject>();

    /// <summary>
    /// Removes all children, recreates cells from beginning and spawns them
    /// </summary>
    public void Generate()
    {
        if (Phantom == null)
        {
            return;
        }
        foreach (var cell in _cells)
        {
            Destroy(cell);
        }
        _cells.Clear();

        // A round count of zero falls back to 24 cells.
        var numberOfRounds = GameState.Instance.TotalNumberOfRounds;
        if (numberOfRounds == 0)
            numberOfRounds = 24;

        var rectTransform = GetComponent<RectTransform>();
        // The current width is taken as one column's width: 24 rounds with PerColumn 4 give 6
        // columns, so a width of 80 becomes 484.
        var width = rectTransform.sizeDelta.x;
        var columnsCount = Mathf.Ceil((float)numberOfRounds/PerColumn);
        rectTransform.sizeDelta =
            new Vector2(
                width*columnsCount + 4,
                rectTransform.sizeDelta.y);

        for (var i = 1; i <= numberOfRounds; ++i)
        {
            var j = i - 1;
            var cell = Instantiate(CellPrefab);
            cell.transform.SetParent(transform, false);

            _cells.Add(cell);

            var rt = cell.gameObject.GetComponent<RectTransform>();

            // Cells fill each column top to bottom, so j = 5 with PerColumn 4 lands in column 1,
            // row 1, at (53 + width, 133 - 88).
            rt.localPosition =
                new Vector2(
                    FromLeft + width*(j/PerColumn),
                    FromTop - SpaceBetween*(j%PerColumn));

            var controller =
                cell.gameObject.GetComponent<PhantomMovesCellController>();

            controller.Phantom = Phantom;
            controller.Round = i;
            // The last round is flagged Last and never Appearing.
            if (i == numberOfRounds)
            {
                controller.Last = true;
            }
            else if (GameState.Instance.Rules.PhantomVisibleRoundsHumanReadable.Contains(i))
            {
                controller.Appearing = true;
            }
        }
    }

    public void RotateAllChild(float angle)
    {
        foreach (var child in _cells)
        {
            child.transform.localRotation = new Quaternion();
            child.transform.Rotate(Vector3.forward, angle);
        }
    }
}
