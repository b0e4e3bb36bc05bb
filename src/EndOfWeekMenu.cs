/*
 * Each time the menu is enabled, it grows the calendar to cover enough five-day weeks and
 * initializes each new cell with its list position. It then refreshes every cell against the
 * current day and sets the container's height to fit the rows. Cells are only ever added, so the
 * count carries over between openings.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndOfWeekMenu : MonoBehaviour {
    public List<GameObject> calendarCells;
    public GameObject calendarCellPrefab;
    public GameObject calendarParent;

    private void OnEnable()
    {
        // One-based week holding the current day: currentDay 12 gives 12/5 + 1 = 3.
        int _targetWeek = (GameController.instance.currentDay / 5) + 1;

        // At least four weeks (20 cells) are always built. From week four on, one week beyond the
        // current one is added: currentDay 22 gives week 5, so 30 cells.
        if(_targetWeek < 4)
        {
            _targetWeek = 4;

            if (_targetWeek * 5 > calendarCells.Count)
            {
                while (calendarCells.Count < _targetWeek * 5)
                {
                    GameObject calCell = Instantiate(calendarCellPrefab);
                    // Passing false keeps the prefab's local layout values instead of its world
                    // position.
                    calCell.transform.SetParent(calendarParent.transform, false);

                    calendarCells.Add(calCell);

                    // The cell was just appended, so IndexOf returns Count - 1, its grid position.
                    calCell.GetComponent<CalendarCell>().InitializeCell(calendarCells.IndexOf(calCell));
                }
            }
        }
        else
        {
            if ((_targetWeek + 1) * 5 > calendarCells.Count)
            {
                while (calendarCells.Count < (_targetWeek + 1) * 5)
                {
                    GameObject calCell = Instantiate(calendarCellPrefab);
                    calCell.transform.SetParent(calendarParent.transform, false);

                    calendarCells.Add(calCell);

                    calCell.GetComponent<CalendarCell>().InitializeCell(calendarCells.IndexOf(calCell));
                }
            }
        }

        foreach(GameObject cell in calendarCells)
        {
            cell.GetComponent<CalendarCell>().RefreshCell();
        }

        //Enlarge the CalendarParent as cells are added
        calendarParent.GetComponent<RectTransform>().sizeDelta = new Vector2(calendarParent.GetComponent<RectTransform>().sizeDelta.x,
            230 + 230 * (calendarCells.Count / 5));
    }
}
