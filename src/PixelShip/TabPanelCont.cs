/*
 * Drives one leaderboard tab panel. Opening or closing the tab switches its GameObject on or off.
 * UpdateStatsTables resets every cell to its default, then fills the cells in order from the
 * leaderboard entries. On the friends tab, while it is open and Facebook is supported, the panel
 * shows either a login prompt or the table with invite controls, depending on whether the account
 * is linked.
 */
namespace PixelShip {
    using System;
    using System.Collections.Generic;
    using PlayFab.ClientModels;
    using UnityEngine;

    public class TabPanelCont : MonoBehaviour {
        public DBMgr.LB_TABPANEL tabType;

        public bool isOpen = false;
        public RectTransform itemsTable;
        public RectTransform inviteCont;
        public RectTransform loginCont;
        public LBItemCell[] tabbedCells;

        public void OpenTab() {
            isOpen = true;
            this.gameObject.SetActive(isOpen);
        }

        private void UpdateFriendItems(int count) {
            // Only the open FRIENDS tab changes these containers; other tabs keep their current
            // active states.
            if (tabType == DBMgr.LB_TABPANEL.FRIENDS && isOpen && FBMgr.Instance.Supported) {
                if (!PFMgr.Instance.IsFBLinked) {
                    itemsTable.gameObject.SetActive(false);
                    loginCont.gameObject.SetActive(true);
                    inviteCont.gameObject.SetActive(false);
                } else {
                    itemsTable.gameObject.SetActive(true);
                    loginCont.gameObject.SetActive(false);
                    inviteCont.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Friend-panel visibility is updated only for a non-null list, but the cells are reset
        /// either way, so a null list leaves every cell at its default.
        /// </summary>
        public void UpdateStatsTables(List<PlayerLeaderboardEntry> lbItems, bool isScore = true) {
            if (lbItems != null) {
                UpdateFriendItems(lbItems.Count);
            }

            for (var i = 0; i < tabbedCells.Length; i++) {
                if (tabbedCells[i] != null) {
                    tabbedCells[i].UpdateToDefault();
                }
            }

            if (lbItems == null) {
                return;
            }

            // Example: 3 entries and 5 cells fill cells 0–2 and leave cells 3–4 at default, while
            // 7 entries and 5 cells stop after cell 4. A null cell still uses up an index, so its
            // entry is skipped.
            var cellIndex = 0;
            foreach (var item in lbItems) {
                if (cellIndex >= tabbedCells.Length) {
                    break;
                }

                var cell = tabbedCells[cellIndex];
                if (cell != null) {
                    cell.UpdateData(item, isScore);
                }

                cellIndex++;
            }
        }

        public void CloseTab() {
            this.isOpen = false;
            this.gameObject.SetActive(isOpen);
        }
    }
}
