/*
 * Runs the settings menu. Init builds a tree of ItemList nodes that hold Item rows, each Item
 * bound to one stored Setting, and Create turns one list into on-screen rows under pivot. Update
 * reads menu input each frame and passes it to the highlighted row through Select, Back, Left and
 * Right. Items change their value, write it through Item.Save and fire their callbacks, while
 * ItemLists swap the shown rows by calling Create. The highlighted index is stored on currentList,
 * so each list keeps its own position. Init must run before OpenSettings, because it loads the
 * On/Off terms, the canvas and zoomer, and the language and resolution rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SettingsUI : IListenToMainGameEventsNetworked, IListenToLanguageChange
{
     /// <summary>
     /// Assigned in Awake. The nested item classes reach the menu's terms, Create and Exit through
     /// it, so they use whichever instance woke last.
     /// </summary>
     public static SettingsUI instance;

     /// <summary>
     /// Rows currently on screen, built by Create from the current list's items followed by its
     /// sub-lists. An index into this list is the same number as current.
     /// </summary>
     [HideInInspector]
     public List<SettingsItem> items;

     /// <summary>
     /// Parent transform that Create places each row under.
     /// </summary>
     public RectTransform pivot;

     Canvas canvas;
     CanvasZoomer zoomer;

     /// <summary>
     /// Root of the menu tree built in Init. OpenSettings and OnLanguageChange always show this
     /// list.
     /// </summary>
     public ItemList baseList;
     /// <summary>
     /// The list whose rows are shown. Its current field is the highlighted index.
     /// </summary>
     public ItemList currentList;
     public ItemList previousList;

     /// <summary>
     /// Common On/Off terms loaded in Init. OnOff and OnOnly items use them as their two list
     /// values, and OnOnly compares its value against On.
     /// </summary>
     protected LocalizedTerm On;
     protected LocalizedTerm Off;

     Item twitchSetting;

     /// <summary>
     /// Menu entry index written back to MainMenuCanvas just before Exit calls its Back.
     /// </summary>
     public static int ourMainMenuID;

     /// <summary>
     /// Counted up by Update, which ignores all input until it reaches 10.
     /// </summary>
     [HideInInspector]
     public int frameCount;

     /// <summary>
     /// Shown in place of the language row's text while a new language is being applied.
     /// </summary>
     public LocalizedTerm loading;


     /// <summary>
     /// Sets how an Item behaves. Text shows and saves a string, and Percent steps by
     /// numberInterval and is clamped to 0–100. List and OnOff cycle through listValues, Info opens
     /// a dialog on Select, and OnOnly can only be switched on through its callback.
     /// </summary>
     public enum SettingType
     {
          Text,
          Percent,
          List,
          OnOff,
          Info,
          OnOnly
     }

     public delegate void CallbackString(string value);
     public delegate void CallbackInt(int value);
     public delegate void CallbackBool(bool value);
     public delegate void Callback(Item item);


     /// <summary>
     /// Shared contract for menu nodes. Update in SettingsUI sends each input to the highlighted
     /// node through these methods.
     /// </summary>
     public abstract class SettingsItem : MainMenuCanvas.MenuItem
     {
          public abstract void Select();
          public abstract void Back();

          public abstract void Left();
          public abstract void Right();

          public abstract void Init();
          public abstract void Update();
     }

     /// <summary>
     /// A branch of the menu. Select shows its rows, and Back returns to parentList or leaves the
     /// menu when there is none.
     /// </summary>
     public class ItemList : SettingsUI.SettingsItem
     {
          public List<Item> itemsAtThisLevel;

          public List<ItemList> subLists;

          public ItemList parentList;

          /// <summary>
          /// Highlighted row while this list is shown. It is kept after leaving the list, so coming
          /// back restores the same position.
          /// </summary>
          public int current;

          public override void Select()
          {
               // Create runs before currentList changes. It builds rows for this list and leaves
               // current alone, so the list's own saved index is used.
               instance.Create(this);
               instance.currentList = this;
               instance.previousList = instance.currentList.parentList;
          }


          public override void Back()
          {
               if (parentList == null)
               {
                    instance.Exit();
               }
               else
               {
                    instance.Create(parentList);
                    instance.currentList = parentList;
                    instance.previousList = instance.currentList.parentList;
               }
          }

          public override void Left()
          {

          }

          public override void Right()
          {

          }
          public override void Init()
          {

          }
          public override void Update()
          {

          }
     }

     /// <summary>
     /// A leaf row bound to one stored Setting. stringValue holds the text or list key, and
     /// intValue holds the percent or the index into listValues.
     /// </summary>
     public class Item : SettingsItem
     {
          public Setting setting;
          public SettingType type;

          public CallbackString callbackString;
          public CallbackInt callbackInt;
          public CallbackBool callbackBool;

          public Callback callback;

          public string stringValue;
          public int intValue;

          /// <summary>
          /// Step used by Left and Right on Percent items. With 10, Right on 95 gives 105, and Save
          /// then clamps it to 100.
          /// </summary>
          public int numberInterval = 10;

          [System.Serializable]
          public class Value
          {
               public string key;
               public LocalizedTerm text;
               public bool orUseKeyForDisplay;
          }

          public List<Value> listValues;

          /// <summary>
          /// Where Back goes. SetParentList sets it to the list above the one holding this item,
          /// and leaves it null for top-level items.
          /// </summary>
          public ItemList parentList;

          public string onText;

          public override void Init()
          {
               // OnOff and OnOnly always get an On/Off pair here, replacing any listValues given,
               // so index 0 means On and index 1 means Off.
               if (type == SettingType.OnOff || type == SettingType.OnOnly)
               {
                    listValues = new List<Value>()
                    {
                         new Value(){ key = "On", text = instance.On },
                         new Value(){ key = "Off", text = instance.Off },
                    };
               }

               // Loads the stored value. List items fall to the default branch and map the stored
               // key to an index, which is -1 when nothing matches.
               switch (type)
               {
                    case SettingType.Percent:
                         intValue = (int)UnitySingleton<Settings>.instance.GetInt(setting);
                         break;
                    case SettingType.Text:
                    default:
                         stringValue = UnitySingleton<Settings>.instance.GetString(setting);
                         intValue = GetIdForValue();
                         break;
                    case SettingType.OnOff:
                    case SettingType.OnOnly:
                         stringValue = UnitySingleton<Settings>.instance.GetString(setting);
                         intValue = GetIdForValue();
                         break;
                    case SettingType.Info:
                         break;
               }
          }

          public override void Update()
          {

          }

          public override void Select()
          {
               switch (type)
               {
                    case SettingType.OnOff:
                         // Any value other than "On" switches to "On". Save then rewrites
                         // stringValue from the key at intValue.
                         stringValue = stringValue == "On" ? "Off" : "On";
                         intValue = GetIdForValue();
                         Save();
                         break;
                    case SettingType.OnOnly:
                         // OnOnly stores nothing by itself here; the callback decides whether to
                         // turn it on.
                         if (callback != null)
                         {
                              callback(this);
                         }
                         break;
                    case SettingType.Text:
                         break;
                    case SettingType.Info:
                         // Info rows open a dialog that uses the label as its title and
                         // stringValue as its body.
                         ScreenManager.PGScreen screen;
                         screen = ScreenManager.PGScreen.Create(text, stringValue, ScreenManager.ScreenType.Dialog);
                         screen.AddStandardBackAction();
                         ScreenManager.instance.Add(screen);
                         break;
                    default:
                         break;
               }
          }

          public override void Left()
          {
               switch (type)
               {
                    case SettingType.Percent:
                         // There is no bound check here; Save clamps the value, so 5 minus 10 is
                         // stored as 0.
                         intValue -= numberInterval;
                         Save();
                         break;
                    case SettingType.List:
                         intValue--;
                         // Wraps from the first value to the last, including from the -1 that Init
                         // leaves when the stored value matches nothing.
                         if (intValue < 0)
                         {
                              intValue = listValues.Count - 1;
                         }
                         Save();
                         break;
                    case SettingType.OnOff:
                         // With the On/Off pair, Left from 0 (On) wraps to 1 (Off), and from 1 it
                         // goes back to 0.
                         intValue--;
                         if (intValue < 0)
                         {
                              intValue = listValues.Count - 1;
                         }
                         Save();
                         break;
                    default:
                         break;
               }
          }

          public override void Right()
          {
               switch (type)
               {
                    case SettingType.Percent:
                         intValue += numberInterval;
                         Save();
                         break;
                    case SettingType.List:
                         intValue++;
                         // Wraps to the first value. Starting from the -1 that an unmatched key
                         // leaves, the first press lands on 0.
                         if (intValue == listValues.Count)
                         {
                              intValue = 0;
                         }
                         Save();
                         break;
                    case SettingType.OnOff:
                         intValue++;
                         if (intValue == listValues.Count)
                         {
                              intValue = 0;
                         }
                         Save();
                         break;
                    default:
                         break;
               }
          }

          public override void Back()
          {
               if (parentList == null)
               {
                    instance.Exit();
               }
               else
               {
                    instance.Create(parentList);
                    instance.currentList = parentList;
                    instance.previousList = instance.currentList.parentList;
               }
          }


          public void UpdateDisplayText()
          {
               // Text : foo: bar
               // Percent : foo: 50%
               // List: foo: (barid/value->bar)
               // OnOff : foo: On/Off
               // OnOnly : foo/foo on

               string tmp = text;

               switch (type)
               {
                    case SettingType.Text:
                         tmp += ": " + stringValue;
                         break;
                    case SettingType.Percent:
                         tmp += ": " + string.Format("{0}%", intValue);
                         break;
                    case SettingType.List:
                         tmp += ": " + GetTextForValue();
                         break;
                    case SettingType.OnOff:
                         tmp += ": " + GetTextForValue();
                         break;
                    // OnOnly replaces the whole label with onText once its value equals On;
                    // otherwise it keeps the bare label.
                    case SettingType.OnOnly:
                         if (stringValue == instance.On)
                         {
                              tmp = onText;
                         }
                         break;
                    default:
                         break;
               }

               // show text
               if (textObj != null)
               {
                    textObj.text = tmp;
               }
          }

          private string GetTextForValue()
          {
               var id = GetIdForValue();
               // -1 means stringValue matches no entry, so the value part of the label stays
               // blank.
               if (id != -1)
               {
                    return listValues[id].orUseKeyForDisplay ? listValues[id].key : listValues[id].text;
               }
               return string.Empty;
          }

          private string GetKey()
          {
               return listValues[intValue].key;
          }

          /// <summary>
          /// Scans in order and returns the first entry whose display text (when the key is not
          /// used for display) or whose key equals stringValue. It returns -1 when nothing matches
          /// or listValues is null. For example, a stored "de" in the language list matches the key
          /// at index 2.
          /// </summary>
          private int GetIdForValue()
          {
               if (listValues != null)
               {
                    for (int i = 0; i < listValues.Count; i++)
                    {
                         if (!listValues[i].orUseKeyForDisplay && listValues[i].text == stringValue)
                         {
                              return i;
                         }

                         if (listValues[i].key == stringValue)
                         {
                              return i;
                         }
                    }
               }

               return -1;
          }

          /// <summary>
          /// Writes the value to Settings, fires the callback that fits the type, then refreshes
          /// the label. List and OnOff first take stringValue from the key at intValue.
          /// </summary>
          public void Save()
          {
               switch (type)
               {
                    case SettingType.OnOnly:
                         UnitySingleton<Settings>.instance.Set(setting, instance.On);
                         if (callbackBool != null)
                         {
                              callbackBool(true);
                         }
                         break;
                    case SettingType.OnOff:
                         stringValue = GetKey();
                         UnitySingleton<Settings>.instance.Set(setting, stringValue);
                         if (callbackBool != null)
                         {
                              callbackBool(stringValue == "On");
                         }
                         break;
                    case SettingType.List:
                         stringValue = GetKey();
                         UnitySingleton<Settings>.instance.Set(setting, stringValue);
                         if (callbackString != null)
                         {
                              callbackString(stringValue);
                         }
                         break;
                    case SettingType.Text:
                         UnitySingleton<Settings>.instance.Set(setting, stringValue);
                         if (callbackString != null)
                         {
                              callbackString(stringValue);
                         }
                         break;
                    case SettingType.Percent:
                         // For example, 110 becomes 100 and -5 becomes 0, before the value is
                         // stored and the callback is called.
                         intValue = Mathf.Clamp(intValue, 0, 100);
                         UnitySingleton<Settings>.instance.Set(setting, intValue);
                         if (callbackInt != null)
                         {
                              callbackInt(intValue);
                         }
                         break;
               }

               UpdateDisplayText();
          }
     }


     private void Awake()
     {
          // Set before Init, because the items' Init and Save reach the menu through instance.
          instance = this;

     }

     public void Init()
     {
          // Loaded before the tree is built: the Init of OnOff and OnOnly items reads these terms,
          // and two rows use On or Off as their starting stringValue.
          On = Localization.GetCommonTerm("On");
          Off = Localization.GetCommonTerm("Off");

          canvas = GetComponent<Canvas>();
          zoomer = GetComponent<CanvasZoomer>();

          twitchSetting = new Item()
          {
               text = Localization.GetTermObject("AAACommon/Enabled"),
               setting = Setting.TwitchEnabled,
               type = SettingType.OnOff,

               callbackBool = delegate (bool value)
               {
                    TwitchReader.instance.on = value;
                    if (value)
                    {
                         TwitchReader.instance.Connect();
                    }
                    else
                    {
                         TwitchReader.instance.Disconnect();
                    }
                    MessageInterpreter.Instance.UpdateSettings();
               }
          };

          // The top level holds the language row only when localisation is on, followed by the
          // Graphics, Audio and Gameplay sub-lists in that order.
          baseList = new ItemList()
          {
               itemsAtThisLevel = Globals.enableLocalisation ? new List<Item>()
               {
                    new Item()
                    {
                         text = Localization.GetTermObject("Settings/Language"),
                         setting = Setting.Language,
                         type = SettingType.List,
                         listValues = new List<Item.Value>()
                         {
                                   new Item.Value() { text = Localization.GetTermObject("Settings/English"), key="en-us" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/French"), key="fr-ca" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/German"), key="de" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/Italian"), key="it" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/Spanish"), key="es" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/SpanishLatin"), key="es-la" },
                                   new Item.Value() { text = Localization.GetTermObject("Settings/Portuguese"), key="ba" },
                         }
                    }
               }
                    : new List<Item>()
                    ,
              
               subLists = new List<ItemList>()
               {
                    new ItemList()
                    {
                         text = Localization.GetTermObject("Settings/Graphics"),
                         itemsAtThisLevel = new List<Item>()
                         {
                              new Item()
                              {
                                   // Choices come from Resolutions, and saving one passes its
                                   // stored key to Resolutions.Set.
                                   text = Localization.GetTermObject("Settings/Resolution"),
                                   setting = Setting.Resolution,
                                   type = SettingType.List,
                                   listValues = Resolutions.GetList(),
                                   callbackString = delegate (string value)
                                   {
                                        Resolutions.Set(value);
                                   }
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/Full Screen"),
                                   setting = Setting.FullScreen,
                                   type = SettingType.OnOff,
                                   stringValue = On,
                                   callbackBool = delegate (bool value)
                                   {
                                        // Receives true when the saved key is "On".
                                        Resolutions.SetFullScreen(value);
                                   }
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/Screen-Space Reflection"),
                                   setting = Setting.ScreenSpaceReflection,
                                   type = SettingType.OnOff,
                                   stringValue = On
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/Bloom"),
                                   setting = Setting.Bloom,
                                   type = SettingType.List,
                                   listValues = GraphicSettings.GetBloomItems()
                              },
                         }
                    },
                    new ItemList()
                    {
                         text = Localization.GetTermObject("Settings/Audio"),
                         itemsAtThisLevel = new List<Item>()
                         {
                              new Item()
                              {
                                   // Percent rows start from the stored integer, which Item.Init
                                   // loads.
                                   text = Localization.GetTermObject("Settings/Master Volume"),
                                   setting = Setting.MasterVolume,
                                   type = SettingType.Percent
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/Music Volume"),
                                   setting = Setting.MusicVolume,
                                   type = SettingType.Percent
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/SFX Volume"),
                                   setting = Setting.SfxVolume,
                                   type = SettingType.Percent
                              }
                         }
                    },
                    new ItemList()
                    {
                         text = Localization.GetTermObject("Settings/Gameplay"),
                         itemsAtThisLevel = new List<Item>()
                         {
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/Unlock Everything"),
                                   setting = Setting.UnlockEverything,
                                   type = SettingType.OnOnly,
                                   stringValue = Off,
                                   onText = Localization.GetTermObject("Settings/Unlock Everything Unlocked"),

                                   callback = (Item item) =>
                                   {
                                        // Asks for confirmation only while the setting is still
                                        // off. With no stored value it counts as off, so the
                                        // dialog is shown.
                                        if (!UnitySingleton<Settings>.instance.GetBool(item.setting, true))
                                        {
                                             ScreenManager.PGScreen screen = ScreenManager.PGScreen.Create(Localization.GetTermObject("Settings/Unlock Everything"), Localization.GetTermObject("Settings/Unlock Everything Message"), ScreenManager.ScreenType.Dialog);
                                             screen.AddStandardBackAction();
                                             screen.AddAction(Platform.MenuActionSet.Select, Localization.GetCommonTerm("OK"), delegate (ScreenManager.PGScreen sc)
                                            {
                                                 // Closes the dialog first, then stores On. Save
                                                 // stores it again, calls callbackBool(true) if one
                                                 // is set, and refreshes the label.
                                                 ScreenManager.instance.Back();
                                                 UnitySingleton<Settings>.instance.Set(item.setting, (string)On);
                                                 item.stringValue = On;
                                                 item.Save();
                                                 item.UpdateDisplayText();
                                            }, ScreenManager.DialogSoundType.Select);
                                             ScreenManager.instance.Add(screen);
                                        }
                                   }
                              },
                              new Item()
                              {
                                   text = Localization.GetTermObject("Settings/SplitOverMultipleDisplays"),
                                   setting = Setting.SpreadAcrossMultipleDisplays,
                                   type = SettingType.OnOff,
                                   stringValue = Off
                              },
                         }
                    },
               }
          };

          // baseList.Init does nothing; each Item's own Init runs inside SetParentList.
          baseList.Init();

          // Walks the tree, setting each Item's parentList and calling its Init so that it loads
          // its stored value.
          SetParentList(baseList, null);

          if (Globals.enableLocalisation)
          {
               // These indices follow the layout above: language is the first top-level row, and
               // resolution is the first row of the Graphics list. Reordering the tree means
               // updating them.
               languageItem = baseList.itemsAtThisLevel[0];
               resolutionItem = baseList.subLists[0].itemsAtThisLevel[0];
          }
          else
          {
               resolutionItem = baseList.subLists[0].itemsAtThisLevel[0];
          }

          zoomer.Init();
     }

     Item languageItem;
     Item resolutionItem;


     /// <summary>
     /// Recursive walk. The final loop sets each Item's parentList to the parent of the list that
     /// holds it, overwriting the earlier assignment, and runs Init once per Item. As a result,
     /// Back from a Graphics row returns to baseList, and Back from a top-level row exits.
     /// </summary>
     private void SetParentList(SettingsItem s, ItemList parent)
     {
          if (s is ItemList)
          {
               var list = s as ItemList;
               if (list.subLists != null)
               {
                    for (int i = 0; i < list.subLists.Count; i++)
                    {
                         if (list.itemsAtThisLevel != null && i < list.itemsAtThisLevel.Count)
                         {
                              SetParentList(list.itemsAtThisLevel[i], list);
                         }
                         list.Init();
                         SetParentList(list.subLists[i], list);
                    }
               }

               if (list.itemsAtThisLevel != null)
               {
                    for (int i = 0; i < list.itemsAtThisLevel.Count; i++)
                    {
                         SetParentList(list.itemsAtThisLevel[i], parent);
                         list.itemsAtThisLevel[i].Init();
                    }
               }

               return;
          }

          if (s is Item)
          {
               (s as Item).parentList = parent;
          }
     }

     /// <summary>
     /// Shows the root list's rows. The status bar starts with only Back until a row is
     /// highlighted.
     /// </summary>
     public void OpenSettings()
     {
          Create(baseList);
          currentList = baseList;

          zoomer.Open(false);
          SetButtons(false);
     }

     // If we got to/through any Exit back to the main menu

     public void Exit()
     {
          zoomer.Close(true);
          // Restores the main menu's selection to this menu's entry before stepping back.
          MainMenuCanvas.instance.current = ourMainMenuID;
          MainMenuCanvas.instance.Back();

          // Save prefs if they're dirty
          if (Platform.MasterPlayer.saveData.IsPrefsDirty)
          {
               Platform.MasterPlayer.Save();
          }
     }


     /// <summary>
     /// Destroys the previous row objects, then creates one row per Item followed by one per
     /// sub-list, passing the running count as position. With localisation on, the root gives
     /// language 0, Graphics 1, Audio 2 and Gameplay 3.
     /// </summary>
     private void Create(ItemList list)
     {
          if (items != null)
          {
               for (int i = 0; i < items.Count; i++)
               {
                    UnityEngine.Object.Destroy(items[i].obj);
               }
          }

          items = new List<SettingsItem>();

          if (list.itemsAtThisLevel != null)
          {
               for (int i = 0; i < list.itemsAtThisLevel.Count; i++)
               {
                    Item next = list.itemsAtThisLevel[i];
                    items.Add((SettingsItem)next.Create(pivot, items.Count, items.Count));
                    next.UpdateDisplayText();
               }
          }

          if (list.subLists != null)
          {
               for (int i = 0; i < list.subLists.Count; i++)
               {
                    ItemList next = list.subLists[i];
                    items.Add((SettingsItem)next.Create(pivot, items.Count, items.Count));
               }
          }

          if (list.textObj != null)
          {
               // The shown list's title is written in upper case.
               list.textObj.text = ((string)list.text).ToUpper();
          }
     }


     private void Update()
     {
          // Ignores input until frameCount reaches 10.
          frameCount++;
          if (frameCount < 10)
          {
               return;
          }

          // Input is handled only when no dialog or PC input box is open, the game is in the menu,
          // the canvas is shown, and the main menu is on settings. Otherwise the rows also stop
          // animating.
          if (!ScreenManager.instance.AnyOpen() && !PCInputDialog.instance.IsOpen() && GameController.instance.state == GameController.State.Menu && canvas != null && 
               canvas.enabled && MainMenuCanvas.instance.state == MainMenuCanvas.State.Settings)
          {
               if (XMBRow.Instance.Down())
               {
                    Next();
               }

               if (XMBRow.Instance.Up())
               {
                    Previous();
               }

               if (XMBRow.Instance.Left())
               {
                    Left();
               }

               if (XMBRow.Instance.Right())
               {
                    Right();
                }

               if (XMBRow.Select())
               {
                    Select();
               }

               if (XMBRow.Back())
               {
                    Back();
               }

			// The right mouse button acts as Back.
			if (Input.GetMouseButtonDown(1))
			{
				Back ();
			}

               // Each row animates relative to the highlighted index.
               for (int i = 0; i < items.Count; i++)
               {
                    items[i].Animate(current);
                    items[i].Update();
               }
          }
     }


     /// <summary>
     /// Highlight index stored on currentList, so each list remembers its own. It reads 0 and
     /// ignores writes when no list is set.
     /// </summary>
     int current
     {
          get { return currentList != null ? currentList.current : 0; }
          set { if (currentList != null) currentList.current = value; }
     }

     public void Select()
     {
        items[current].Select();
        Debug.Log(items[current] == languageItem);
        // Selecting the language row applies the chosen language.
        if (items[current] == languageItem)
        {
            SaveLanguage();
        }
          UnitySingleton<MenuSoundHooks>.instance.MenuIn();
     }

     public void Next()
     {
          // Leaving the language row applies it before the highlight moves.
          if (items[current] == languageItem)
          {
               SaveLanguage();
          }

          if (resolutionItem != null && items[current] == resolutionItem)
          {
               DisplayResolutionDialogIfNeeded();
          }

          int last = current;
          current++;
          // Wraps around; with 4 rows, Next from 3 gives 0.
          if (current >= items.Count)
          {
               current = 0;
          }
          UpdateItem(current);

          // The first argument is true when the move wrapped. The second is true when there is one
          // row and the index did not change.
          UnitySingleton<MenuSoundHooks>.instance.Navigate(last > current, last == current);
     }

     public void Previous()
     {
          if (items[current] == languageItem)
          {
               SaveLanguage();
          }

          if (resolutionItem != null && items[current] == resolutionItem)
          {
               DisplayResolutionDialogIfNeeded();
          }

          int last = current;
          current--;
          if (current < 0)
          {
               current = items.Count - 1;
          }
          UpdateItem(current);
          UnitySingleton<MenuSoundHooks>.instance.Navigate(last < current, last == current);
     }

     /// <summary>
     /// Mouse hover highlights the row whose pass-through script matches; nothing changes when none
     /// matches.
     /// </summary>
     public void Focus(MainMenuItemMousePassThru mouseScript)
     {
          for (int i = 0; i < items.Count; i++)
          {
               if (items[i].mouseScript == mouseScript)
               {
                    UpdateItem(i);
                    return;
               }
          }
     }

     /// <summary>
     /// Status bar shows Select only while a sub-list with items is highlighted.
     /// </summary>
     private void UpdateItem(int item)
     {
          current = item;
          bool deeperOptionHighlighted = false;

          if (items[current] is ItemList)
          {
               ItemList list = items[current] as ItemList;

               if (list.itemsAtThisLevel != null && list.itemsAtThisLevel.Count > 0)
               {
                    // Any deeper option is selectable, so change the button text
                    deeperOptionHighlighted = true;
               }
          }

          SetButtons(deeperOptionHighlighted);
     }

     public void Back()
     {
          // Leaving the menu level from the language row applies the language first.
          if (items[current] == languageItem)
          {
               SaveLanguage();
          }

          // The row decides: both kinds step up to their parent list, or exit the menu when there
          // is none.
          items[current].Back();
		UnitySingleton<MenuSoundHooks>.instance.Back();
     }

     /// <summary>
     /// Only Percent, List and OnOff items react to Left and Right, but the navigate sound plays
     /// for every row.
     /// </summary>
     public void Left()
     {
          items[current].Left();
          UnitySingleton<MenuSoundHooks>.instance.Navigate(false, false);
     }

     public void Right()
     {
          items[current].Right();
          UnitySingleton<MenuSoundHooks>.instance.Navigate(false, false);
     }

     private void DisplayResolutionDialogIfNeeded()
     {

          if (Resolutions.SettingHasChanged())
          {
          }
     }

     private void SaveLanguage()
     {
          // Nothing happens while localisation is disabled.
          if (Globals.enableLocalisation)
          {
               StartCoroutine(SaveLanguageRoutine());
          }
     }

     private IEnumerator SaveLanguageRoutine()
     {
          Debug.Log("save language routine");
          // Maps the row's stored key to a Language; nothing happens if that language is already
          // current.
          Language newLanguage = Localization.GetLanguageFromString(languageItem.stringValue);
          Debug.Log(languageItem.stringValue);
          Debug.Log(newLanguage);
          if (newLanguage != Localization.instance.CurrentLanguage)
          {
               string langItemPrevText = languageItem.textObj.text;
               // Shows the loading text for 0.3 seconds before SetLanguage, so the label change is
               // visible.
               languageItem.textObj.text = loading;
               yield return new WaitForSeconds(0.3f);

               Localization.instance.SetLanguage(newLanguage);
          }
     }

     /// <summary>
     /// Rebuilds the root list's rows so the labels show the new language, but only while the
     /// settings menu is visible.
     /// </summary>
     public void OnLanguageChange(Language newLanguage)
     {
          if (GameController.instance.state == GameController.State.Menu && canvas.enabled && MainMenuCanvas.instance.state == MainMenuCanvas.State.Settings)
          {
               Create(baseList);
          }
     }

     public void SetButtons(bool deeperOptionHighlighted)
     {
          if (deeperOptionHighlighted)
          {
               StatusBar.instance.SetActions(Platform.MenuActionSet.Select, Platform.MenuActionSet.Back);
          }
          else
          {
               StatusBar.instance.SetActions(Platform.MenuActionSet.Back);
          }
     }

     /// <summary>
     /// Restarts the Twitch connection, waiting 2 seconds between the disconnect and the connect.
     /// </summary>
     IEnumerator ConnectAndReconnectToTwitch()
     {
          TwitchReader.instance.Disconnect();

          yield return new WaitForSeconds(2.0f);

          TwitchReader.instance.Connect();
     }

     #region Networking

     void UNetVersion()
     {
     }

     /// <summary>
     /// Holds no synced state of its own, so it writes nothing and reports only what the base
     /// wrote.
     /// </summary>
     public override bool OnSerialize(NetworkWriter writer, bool forceAll)
     {
          bool wroteSyncVar = false;
          bool baseResult = base.OnSerialize(writer, forceAll);

          return wroteSyncVar | baseResult;
     }

     public override void OnDeserialize(NetworkReader reader, bool initialState)
     {
          base.OnDeserialize(reader, initialState);
     }

     #endregion

}
