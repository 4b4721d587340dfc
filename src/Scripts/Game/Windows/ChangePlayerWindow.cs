/*
 * Lets the user pick, create or delete player profiles from a scrolling list. setup rebuilds the
 * list from Core.userProfile with the current player always in row 0, and two mapping methods
 * translate between row ids and profile indices. Clicking a row only restyles it and records
 * mySelectedPlayerIndex; the Select and Delete buttons act on that index. The list is rebuilt in
 * four cases: after the delete or create dialog closes, on every DeletePlayerEvent, and when the
 * window comes back on top with a different current player.
 */
using ni.@async;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.user;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class ChangePlayerWindow : UIWindowBase
    {
        /// <summary>
        /// Mesh and font-style names are created once and shared by every row fill and click
        /// handler. The active mesh with the yellow style marks the selected row, and the noactive
        /// mesh with the blue style marks the others.
        /// </summary>
        private static readonly Str str_btnprofileactive                                = Str.create("btnprofileactive");
        private static readonly Str str_btnprofilenoactive                              = Str.create("btnprofilenoactive");
        private static readonly Str str_BrushtypeSemiboldNormalBlue38_UnderlayDarkBlue  = Str.create("BrushtypeSemiboldNormalBlue38_UnderlayDarkBlue");
        private static readonly Str str_BrushtypeSemiboldNormalYellow38_UnderlayDarkBlue = Str.create("BrushtypeSemiboldNormalYellow38_UnderlayDarkBlue");

        /// <summary>
        /// Current player index recorded by the last setup, which onWindowOnTopEvent compares
        /// against to tell whether the list is stale.
        /// </summary>
        private int        myLoggedPlayerIndex;
        /// <summary>
        /// Profile index chosen in the list. It is -1 until setup runs, and the Select and Delete
        /// buttons do nothing while it is negative.
        /// </summary>
        private int        mySelectedPlayerIndex = -1;
        private NISlideArea mySlider;
        
        public ChangePlayerWindow()
        {
        }
        
        protected override void onCreated()
        {
            base.onCreated();

            mySlider = this.getChildByName<NISlideArea>("NISlideArea");
            
            // Each button lookup tolerates a missing child, so a layout without Select, Delete or
            // Create buttons still builds.
            NIButtonMesh selectPlayer = this.getChildByName<NIButtonMesh>("SelectPlayerButton");
            if (selectPlayer != null)
            {
                selectPlayer.addListener(delegate(NIButtonBaseMesh btn)
                {
                    if (mySelectedPlayerIndex >= 0)
                    {
                        BaseBootManager.tryToChangePlayer(mySelectedPlayerIndex);

                        this.destroy();
                    }
                });
            }
            
            NIButtonMesh deletePlayer = this.getChildByName<NIButtonMesh>("DeletePlayerButton");
            if (deletePlayer != null)
            {
                deletePlayer.addListener(delegate(NIButtonBaseMesh btn)
                {
                    if (mySelectedPlayerIndex >= 0)
                    {
                        // The last remaining profile cannot be deleted; an info window explains
                        // this instead of opening the delete dialog.
                        if (Core.userProfile.getPlayersCount() > 1)
                        {
                            DeletePlayerWindow deletedialog = Core.windowManager.openWindow<DeletePlayerWindow>(Str.create(SystemConstants.DeletePlayerWindowPath), WindowType.System);
                            // Rebuilding when the dialog closes drops a deleted profile from the
                            // list and remaps the rows around the current player.
                            deletedialog.setClosedDelegate(delegate
                                                           {
                                                               setup();
                                                           });
                            deletedialog.setPlayerIndex(mySelectedPlayerIndex);
                        }
                        else
                        {
                            Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System).setInfoText("%UNABLE_TO_DELETE_SINGLE_PROFILE%");
                        }
                    }
                });
            }
            
            NIButtonMesh createPlayer = this.getChildByName<NIButtonMesh>("CreatePlayerButton");
            if (createPlayer != null)
            {
                createPlayer.addListener(delegate(NIButtonBaseMesh btn)
                {
                    // At the SystemConstants limit the create dialog is not offered. Otherwise the
                    // list is rebuilt when that dialog closes, so a new profile appears.
                    if (Core.userProfile.getPlayersCount() >= SystemConstants.MaxPlayerProfilesNumber)
                    {
                        Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System).setInfoText("%REACHED_MAXIMUM_PLAYERS_NUMBER%");
                    }
                    else
                    {
                        Core.windowManager.openWindow<CreatePlayerWindow>(Str.create(SystemConstants.СreatePlayerWindowPath1), WindowType.System).setClosedDelegate(delegate
                                                                                                        {
                                                                                                            setup();
                                                                                                        });
                    }
                });
            }
            
            // Deletions raised elsewhere also rebuild the list, so the rows are remapped after any
            // DeletePlayerEvent.
            listenEvents(delegate(DeletePlayerEvent evt)
                         {
                             setup();
                         });
            
            setup();
        }
        
        public override void onWindowOnTopEvent()
        {
            // Because row 0 must show the current player, a rebuild is needed only when that index
            // changed since the last setup.
            if (myLoggedPlayerIndex != Core.userProfile.getCurrentPlayerIndex())
            {
                setup();
            }
        }
        
        private void setup()
        {
            myLoggedPlayerIndex = Core.userProfile.getCurrentPlayerIndex();
            // Each rebuild drops any earlier click selection and starts from the current player.
            mySelectedPlayerIndex = Core.userProfile.getCurrentPlayerIndex();

            mySlider.resetContent();
            
            IGridLayout layout = mySlider.getContentContainer();
            layout.setGridItemTemplate("Data/Windows/PlayerNameItem");
            layout.setParameters(1, 0, 0.1f, 0.05f);

            // One row per profile. The callback fills a row view for a given layout id, and its
            // styling compares against mySelectedPlayerIndex as it stands at fill time.
            layout.setup((uint)Core.userProfile.getPlayersCount(), delegate(int id, IWindowControl item)
                                                                   {
                                                                       // Rows are not in profile order;
                                                                       // getPlayerIndexByLayoutItemId moves the current
                                                                       // player to the top.
                                                                       int playerIndex = getPlayerIndexByLayoutItemId(id);
                                                                       item.getBaseObject().setTextAsIs("PlayerName", Core.userProfile.getPlayerName(playerIndex));

                                                                       // Rows built with a mesh button take this branch;
                                                                       // otherwise a sprite NIButton with the same name is
                                                                       // looked for.
                                                                       NIButtonMesh flagItem = item.getBaseObject().getChildByName<NIButtonMesh>("PlayerButton");
                                                                       if (flagItem != null)
                                                                       {
                                                                           flagItem.setMesh((playerIndex == mySelectedPlayerIndex) ? str_btnprofileactive : str_btnprofilenoactive);
                                                                           
                                                                           flagItem.getChildByName<ni.game.based.text.TextObjectTMP>("PlayerName")
                                                                                   .setFontStyle((playerIndex == mySelectedPlayerIndex)
                                                                                                     ? str_BrushtypeSemiboldNormalYellow38_UnderlayDarkBlue
                                                                                                     : str_BrushtypeSemiboldNormalBlue38_UnderlayDarkBlue);
                                                                           
                                                                           // Listeners are cleared first so that a button
                                                                           // filled again keeps a single select handler bound
                                                                           // to its own playerIndex.
                                                                           flagItem.removeAllListeners();
                                                                           flagItem.addListener(delegate(NIButtonBaseMesh btn)
                                                                                          {
                                                                                              // The previous selection's row is found through the
                                                                                              // reverse mapping. If getVisibleItemView returns
                                                                                              // null, the reset is skipped, and that row is styled
                                                                                              // by the fill callback's comparison whenever it is
                                                                                              // filled.
                                                                                              IWindowControl selectedItemView = mySlider.getContentContainer().getVisibleItemView(getLayoutItemIdByPlayerIndex(mySelectedPlayerIndex));
                                                                                              if (selectedItemView != null)
                                                                                              {
                                                                                                  NIButtonMesh button = selectedItemView.getBaseObject().getChildByName<NIButtonMesh>("PlayerButton");
                                                                                                  if (button != null)
                                                                                                  {
                                                                                                      button.setMesh(str_btnprofilenoactive);
                                                                                                  }
                                                                                                  
                                                                                                  ni.game.based.text.TextObjectTMP textField = selectedItemView.getBaseObject().getChildByName<ni.game.based.text.TextObjectTMP>("PlayerName");
                                                                                                  if (textField != null)
                                                                                                  {
                                                                                                      textField.setFontStyle(str_BrushtypeSemiboldNormalBlue38_UnderlayDarkBlue);
                                                                                                  }
                                                                                                  
                                                                                                  UnityExtensions.setLayerDeep(selectedItemView.getBaseObject().transform, LayerMask.NameToLayer("SlideArea"));
                                                                                              }
                                                                                              
                                                                                              btn.setMesh(str_btnprofileactive);

                                                                                              btn.getChildByName<ni.game.based.text.TextObjectTMP>("PlayerName").setFontStyle(str_BrushtypeSemiboldNormalYellow38_UnderlayDarkBlue);

                                                                                              // The index is recorded last, so the next click
                                                                                              // treats this row as the previous selection to
                                                                                              // reset.
                                                                                              mySelectedPlayerIndex = playerIndex;
                                                                                          });
                                                                       }
                                                                       else
                                                                       {
                                                                           NIButton flaggerItem = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
                                                                           if (flaggerItem != null)
                                                                           {
                                                                               // Sprite set 0 marks the selected profile and set 1
                                                                               // the others, mirroring the active and noactive
                                                                               // meshes of the mesh branch.
                                                                               flaggerItem.setSprites("Textures/ui/buttons/CP_btn_" + ((playerIndex == mySelectedPlayerIndex) ? "0" : "1"));
                                                                               flaggerItem.removeAllListeners();
                                                                               flaggerItem.addListener(delegate(NIButtonBase btn)
                                                                                                       {
                                                                                                           IWindowControl selectedItemView = mySlider.getContentContainer().getVisibleItemView(getLayoutItemIdByPlayerIndex(mySelectedPlayerIndex));
                                                                                                           if (selectedItemView != null)
                                                                                                           {
                                                                                                               NIButton button = selectedItemView.getBaseObject().getChildByName<NIButton>("PlayerButton");
                                                                                                               if (button != null)
                                                                                                               {
                                                                                                                   button.setSprites("Textures/ui/buttons/CP_btn_1");
                                                                                                               }
                                                                                                           }

                                                                                                           ((btn as NIButton)).setSprites("Textures/ui/buttons/CP_btn_0");

                                                                                                           // As in the mesh branch, the clicked button becomes
                                                                                                           // set 0, and the earlier selection goes back to set
                                                                                                           // 1 if its row is visible.
                                                                                                           mySelectedPlayerIndex = playerIndex;
                                                                                                       });
                                                                           }
                                                                           
                                                                           // Only sprite-button rows are put on the SlideArea
                                                                           // layer when filled; mesh rows get that layer only
                                                                           // when a click resets them.
                                                                           UnityExtensions.setLayerDeep(item.getBaseObject().transform, LayerMask.NameToLayer("SlideArea"));
                                                                       }
                                                                   });
        }
        
        /// <summary>
        /// Maps a row id to a profile index, with the current player pulled to row 0. With current
        /// player 2 of 4, row 0 gives 2, rows 1 and 2 give 0 and 1 (id - 1), and row 3 gives 3
        /// because it lies past the current index. With current player 0, every row maps to itself.
        /// </summary>
        private int getPlayerIndexByLayoutItemId(int id)
        {
            if (id > 0 && id > Core.userProfile.getCurrentPlayerIndex())
            {
                return id;
            }

            if (id == 0)
            {
                return Core.userProfile.getCurrentPlayerIndex();
            }

            return id - 1;
        }
        
        /// <summary>
        /// Inverse of getPlayerIndexByLayoutItemId. With current player 2, profile 2 goes to row 0,
        /// profiles 0 and 1 go to rows 1 and 2, and profile 3 stays in row 3.
        /// </summary>
        private int getLayoutItemIdByPlayerIndex(int playerIndex)
        {
            if (playerIndex > 0 && playerIndex > Core.userProfile.getCurrentPlayerIndex())
            {
                return playerIndex;
            }

            if (playerIndex == Core.userProfile.getCurrentPlayerIndex())
            {
                return 0;
            }

            return playerIndex + 1;
        }

        private void enablePlayerButton(IWindowControl item, bool isEnabled)
        {
            if (item != null)
            {
                NIButton flagItem = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
                if (flagItem != null)
                {
                    flagItem.setEnabled(isEnabled);
                }
            }
        }
    }
}
