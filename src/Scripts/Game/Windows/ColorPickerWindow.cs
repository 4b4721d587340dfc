/*
 * Opens the ColorPicker prefab on the UI canvas as a color popup. create wires the hex InputField
 * so that every text change is parsed and reported through onColorChanged, then loads the starting
 * color into that field. A click on the title's ColorImage destroys the popup, and the returned
 * PrefabObject lets the caller keep or destroy it.
 */
using ni.@async;
using ni.game.based;
using ni.serialization;
using ni.ui.std;
using ni.utils.str;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HsvColorPicker;

namespace ni.ui
{
    public class ColorPickerWindow
    {
        public ColorPickerWindow()
        {
        }

        public static PrefabObject create(Color color, VoidDelegateColorParam onColorChanged)
        {
            PrefabObject colorPicker = BaseObject.createObject<PrefabObject>();
            colorPicker.myResPath = Str.create("Prefabs/ColorPicker");
            colorPicker.createPrefab();
            colorPicker.transform.parent = UIHelper.getOrCreateCanvas().transform;
            colorPicker.transform.localPosition = new Vector3(0, 0, 0);
            
            Transform titleContainer = colorPicker.transform.FindChildDeep("TitleContainer");
            Transform colorImage = titleContainer.transform.FindChildDeep("ColorImage");
            ClickAction colorImageClickController = colorImage.GetOrCreate<ClickAction>();
            // Clicking the color swatch in the title closes the picker by destroying the prefab
            // instance.
            colorImageClickController.addClickDelegate(delegate
                                                       {
                                                           colorPicker.destroyPrefabInstance();
                                                       });

            Transform xinput = colorPicker.transform.FindChildDeep("ColorField");
            InputField hexField = xinput.GetComponent<InputField>();
            hexField.onValueChanged.AddListener(delegate(string ev)
                                                {
                                                    if (onColorChanged != null)
                                                    {
                                                        // The field's text is read again, instead of the ev
                                                        // argument, and converted by
                                                        // SerializerHelper.colorFromString.
                                                        Color newColor = SerializerHelper.colorFromString(hexField.text);
                                                        onColorChanged(newColor);
                                                    }
                                                });
            HexColorField hexColorField = xinput.GetComponent<HexColorField>();
            string colorText = SerializerHelper.stringFromColor(color);
            // The listener is attached before this assignment, so if writing the text raises
            // onValueChanged, onColorChanged also receives the starting color.
            hexField.text = colorText;
            hexColorField.OnEndEdit(colorText);
            
            return colorPicker;
        }
    }
}
