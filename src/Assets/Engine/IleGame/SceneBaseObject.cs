using System.Collections.Generic;
using ni.events;
using ni.game.briefings;
using ni.serialization;
using ni.io.file;
using ni.manuscript;
using ni.ui;
using ni.utils.calc;
using ni.utils.debug;
using ni.utils.str;
using UnityEngine;
using System;
using ni.game.logic;

namespace ni.game.based
{
    /// <summary>
    /// Base for scene maps. The three layers must be assigned before serialize or _unSerializeImpl
    /// runs, because both dereference them without null checks.
    /// </summary>
    public abstract class SceneBaseObject : BaseObject, ILevelObject
    {
        protected DisplayObject myBackground; //! Задний фон
        protected DisplayObject myGridground; //! Фон для обозначения сетки
        protected DisplayObject myForeground; //! Передний фон
        protected Briefing myBriefing; //! Брифинг
        protected Briefing myAfterword; //!< Слово за победу
        protected Comics myForewordComics; //!< Комикс до прохождения
        protected Comics myAfterwordComics; //!< Комикс прохождения
        protected Dictionary<string, Dialog> myDialogs = new Dictionary<string, Dialog>(); //!< Диалоги
        protected List<Manuscript> myScripts = new List<Manuscript>(); //!< Сценарии
        private VariablesList myPropertyValues; //!< Список переменных
        private Str myPath; //!< Путь к файлу карты               


		/*! \brief Получить задний фон
		 * 
		 *  \return Ссылку на объект фона
		 */
		public DisplayObject getBackgroundLayer()
        {
            return myBackground;
        }

        /*! \brief Получить сетку
		 * 
		 *  \return Ссылку на объект сетки
		 */
        public DisplayObject getGridLayer()
        {
            return myGridground;
        }

        /*! \brief Получить передний фон
		 * 
		 *  \return Ссылку на объект переднего фона
		 */
        public DisplayObject getForegroundLayer()
        {
            return myForeground;
        }

        /*! \brief Получить брифинг
		 * 
		 *  \return Ссылку на сценарий с брифингом
		 */
        public Briefing getForeword()
        {
            return myBriefing;
        }

        /*! \brief Задать брифинг
		 *  \param foreword Брифинг
		 */
        public void setForeword(Briefing foreword)
        {
            myBriefing = foreword;
        }

        /*! \brief Получить слово за победу
         * 
         *  \return Ссылку на сценарий со словом за победу
         */
        public Briefing getAfterword()
        {
            return myAfterword;
        }

        /*! \brief Задать слово за победу
         *  \param afterword Слово за победу
         */
        public void setAfterword(Briefing afterword)
        {
            myAfterword = afterword;
        }

        /*! \brief Получить диалог по имени
         * 
         *  \param name Имя диалога
         *  \return Ссылку на диалог
         */
        public Dialog getDialog(string name)
        {
            // Returns null for an unknown name. A null name throws from Dictionary.ContainsKey.
            if (myDialogs.ContainsKey(name))
            {
                return myDialogs[name];
            }

            return null;
        }

        /*! \brief Добавить диалог
         * 
         *  \param[in] dialogName Название диалога
         *  \param[in] dialog Ссылка на диалог
         */
        private void addDialog(string dialogName, Dialog dialog)
        {
            if (!myDialogs.ContainsKey(dialogName))
            {
                myDialogs.Add(dialogName, dialog);
            }
            else
            {
                // On a duplicate name the error is logged and the later dialog replaces the
                // earlier one. This happens, for example, when two nameless items have type
                // "dialog", since both get the empty key.
                Debug.LogError("Duplicate dialog name found: " + dialogName);
                myDialogs[dialogName] = dialog;
            }
            
        }
        /*! \brief Получить слово за победу
         *  \return Ссылку на объект слова за победу
         */
        public Comics getAfterwordComics()
        {
            return myAfterwordComics;
        }

        /*! \brief Задать слово за победу
         *  \param afterword Ссылка на объект слова за победу
         */
        public void setAfterwordComics(Comics afterword)
        {
            myAfterwordComics = afterword;
        }

        /*! \brief Получить комикс до прохождения
         *  \return Ссылку на объект комикса до прохождения
         */
        public Comics getForewordComics()
        {
            return myForewordComics;
        }

        /*! \brief Задать комикс до прохождения
         *  \param foreword Ссылка на объект комикса до прохождения
         */
        public void setForewordComics(Comics foreword)
        {
            myForewordComics = foreword;
        }

        /*! \brief Добавить сценарий
         *  \param script Сценарий
         */
        public void addScript(Manuscript script)
        {
            myScripts.Add(script);
        }

        /*! \brief Сохранить сцену в файл
         *  \param path Путь к файлу сцены
         */
        public void save(string path)
        {
            // The whole scene is built into a fresh serializer first, and only then written as one
            // text to the path.
            JsonSerializer json = new JsonSerializer();
            serialize(json);
            TextFile file = new TextFile(path);
            file.write(json.serialize());
        }

        /*! \brief Загрузить сцену из файла по абсолютному пути файла
         *  \param path Путь к файлу сцены
         */
        public virtual void load(string path)
        {
            loadFromFile(Str.create(path));
        }

        /*! \brief Загрузить сцену из файла по относительному пути файла
         *  \param path Путь к файлу сцены
         */
        public void loadFromFile(Str path)
        {
            // The path is stored before parsing, so getPath already returns it while unSerialize
            // and onCreated run. It also stays set if parsing throws.
            myPath = path;
            JsonSerializer json = JsonSerializer.createFromTextFile(path, true);
            unSerialize(json);
        }

        /*! \brief Загрузить сцену из файла по абсолютному пути к файлу
         *  \param path Путь к файлу сцены
         */
        public void loadFromDirectFile(Str path)
        {
            myPath = path;
            // This differs from loadFromFile only in how the serializer is created:
            // JsonSerializer.create with the raw string and false.
            JsonSerializer json = JsonSerializer.create(path.String, false);
            unSerialize(json);
        }

        /*! \brief Получить путь к файлу
         * 
         *  \return Путь к файлу карты
         */
        public Str getPath()
        {
            return myPath;
        }

        //! \brief Подготовить сцену к редактированию
        public virtual void prepareForEditor(int xSize, int ySize)
        {
        }

        /*! \brief Добавление игрового элемента в задний фон
         */
        public void addBackgroundElement()
        {
            SpriteObject back = createObject<SpriteObject>();
            myBackground.addChild(back);
            // The position is set after addChild, so the zero is relative to the layer the sprite
            // was just attached to.
            back.gameObject.transform.localPosition = Vector3.zero;
        }

        /*! \brief Добавление игрового элемента в сетку
         */
        public void addGridgroundElement()
        {
            SpriteObject grid = createObject<SpriteObject>();
            myGridground.addChild(grid);
            grid.gameObject.transform.localPosition = Vector3.zero;
        }

        /*! \brief Добавление игрового элемента в передний фон
         */
        public void addForegroundElement()
        {
            SpriteObject fore = createObject<SpriteObject>();
            myForeground.addChild(fore);
            fore.gameObject.transform.localPosition = Vector3.zero;
        }

        //! Обработка событий от GUI
        public override bool dispatchEvent(WindowEvent _event)
        {
            //! Если пересылка событий детям верна, то и мы рапространяем его дальше вверх
            if (dispatchEventInChildren(_event))
            {
                return true;
            }

            //! Иначе проверим сами
            return base.dispatchEvent(_event);
        }


		/*! \brief Записать в сериализатор 
		* \param serializer Сериализатор
		*/
        public override void serialize(JsonSerializer serializer)
        {
            // The "properties" object is written only when the list exists. The lazy getters below
            // create an empty list, so merely reading a property makes an empty object appear on
            // the next save.
            if (myPropertyValues != null)
            {
                JsonSerializer propertyValues = serializer.addObject("properties");
                myPropertyValues.serialize(propertyValues);
            }

            JsonSerializer background = serializer.addObject("background");
            myBackground.serialize(background);

            JsonSerializer gridground = serializer.addObject("gridground");
            myGridground.serialize(gridground);

            JsonSerializer foreground = serializer.addObject("foreground");
            myForeground.serialize(foreground);

            // The "scenarios" array is omitted entirely when there is nothing to put in it. On
            // load, items are matched by name and type, not by position.
            if (myBriefing != null || myAfterword != null || myForewordComics != null || myAfterwordComics != null || myDialogs.Count > 0 || myScripts.Count > 0)
            {
                JsonSerializer.Array scenarios = serializer.addArray("scenarios");
                if (myBriefing != null)
                {
                    myBriefing.serialize(scenarios.addItem());
                }
                if (myAfterword != null)
                {
                    myAfterword.serialize(scenarios.addItem());
                }
                if (myForewordComics != null)
                {
                    myForewordComics.serialize(scenarios.addItem());
                }
                if (myAfterwordComics != null)
                {
                    myAfterwordComics.serialize(scenarios.addItem());
                }
                // Dialogs follow dictionary enumeration order, which is not guaranteed to match
                // load order.
                var keys = new string[myDialogs.Keys.Count];
                myDialogs.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    myDialogs[keys[i]].serialize(scenarios.addItem());
                }
                for (var i = 0; i < myScripts.Count; ++i)
                {
                    Manuscript script = myScripts[i];
                    script.serialize(scenarios.addItem());
                }
            }
        }
        
        /*! \brief Прочитать из сериализатора
         * \param serializer Сериализатор
         * \param callOnCreate Call OnCreate callback to initialize content. It should be set
         * to false only when editing the scene.
         */
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // Items are classified by "name" first and "type" second. "foreword" and "afterword"
            // win even if the type is "dialog". The two named dialogs are dialogs whatever their
            // type. Missing fields read as empty strings.
            JsonSerializer.Array scenarios = serializer.getArray("scenarios");
            if (scenarios != null)
            {
                for (int i = 0; i < scenarios.size(); ++i)
                {
                    JsonSerializer item = scenarios.getItem(i);
                    string name = item.getString("name", string.Empty);
                    string type = item.getString("type", string.Empty);
                    if (name == "foreword")
                    {
                        // A briefing, afterword or comics item replaces any existing one. Dialogs
                        // and scripts are added to the existing collections, so loading twice into
                        // the same object accumulates scripts and logs duplicate dialogs.
                        myBriefing = new Briefing(null);
                        myBriefing.unSerialize(item);
                    }
                    else if (name == "afterword")
                    {
                        myAfterword = new Briefing(null);
                        myAfterword.unSerialize(item);
                    }
                    else if (name == "forewordDialog" || 
                             name == "afterwordDialog" ||
                             type == "dialog")
                    {
                        var dialog = new Dialog(null);
                        dialog.unSerialize(item);
                        addDialog(name, dialog);
                    }
                    else if (name == "forewordComics")
                    {
                        myForewordComics = new Comics();
                        myForewordComics.unSerialize(item);
                    }
                    else if (name == "afterwordComics")
                    {
                        myAfterwordComics = new Comics();
                        myAfterwordComics.unSerialize(item);
                    }
                    else if (!SystemConstants.DebugMode ||
                             DebugConfig.getBool("ShowComicsAndDialogs", true) ||
                             Core.EDITOR_MODE ||
                             !name.StartsWith("dialog_"))
                    {
                        Manuscript script = ManuscriptEngine.loadScript(item);
                        myScripts.Add(script);
                    }
                }
            }

            // Without a "properties" object, any earlier property list is kept rather than
            // cleared.
            JsonSerializer properties = serializer.getObject("properties");
            if (properties != null)
            {
                myPropertyValues = new VariablesList();
                myPropertyValues.unSerialize(properties);
            }

            myBackground.unSerialize(serializer.getObject("background"));
            myGridground.unSerialize(serializer.getObject("gridground"));
            myForeground.unSerialize(serializer.getObject("foreground"));

            // onCreated runs last so it sees scenarios, properties and all layers already
            // restored.
            if (callOnCreate)
            {
                onCreated();
            }
        }

        /// <summary>
        /// Creates the property list on first use.
        /// </summary>
        public void setPropertyValue(Str key, IComparable value)
        {
            if (myPropertyValues == null)
            {
                myPropertyValues = new VariablesList();
            }
            myPropertyValues.addVariable(new Variable(key,value));
        }
        public object getPropertyValue(Str key)
        {
            if (myPropertyValues == null)
            {
                myPropertyValues = new VariablesList();
            }
            return myPropertyValues.getVariableValue(key);
        }
        public List<Variable> getProperties()
        {
            if (myPropertyValues == null)
            {
                myPropertyValues = new VariablesList();
            }
            return myPropertyValues.getVariablesList();
        }
    }
}
