using ni.resources;
using ni.ui.dragdrop;
using ni.utils.mesh;
using UnityEngine;
using ni.utils.str;
using ni.utils.material;
using ni.@async;
using ni.game.spots;


namespace ni.game.based
{
    public class Spot : BaseObject
    {
        private static readonly Str str_Textures_temp_spots = Str.create("Textures/temp/spots");
        private static readonly Str str_Textures_temp_white = Str.create("Textures/temp/WhitePixel");
        
        public DragDropHelper DDHelper = new DragDropHelper();
        private Mesh myMesh;
        private const int TYPES_COUNT = 5;
        private Vector2[] uvPoints;
        private MeshCollider myCollider;
        public int myType;
        public VoidDelegate myClickDelegate;
        public SpotNode mySpotData;
        private Renderer myRenderer;
        private Material myMaterial;
        private bool isCustomColor = false;
        private bool myWasDown = false;


        //! Конструктор
        public Spot()
        {
        }

        //! Установить делегаты для сатски препятствия по перетаскиванию
        //! \param startDD делегат для инициализации перетаскивания
        //! \param dragDD делегат для обработки перетаскивания
        //! \param stopDD делегат для остановки перетаскивания
        public void setDDListeners(VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD)
        {
            DDHelper.myStartDragDelegate = startDD;
            DDHelper.myDragDelegate = dragDD;
            DDHelper.myStopDragDelegate = stopDD;
        }

        //! \brief Состояние перетаскивания
        //! \param enableDragDrop true/false существует ли перетаскивание метки
        public void enableDD(bool enableDragDrop = true)
        {
            DDHelper.Enabled = enableDragDrop;
        }

        protected override void onCreated()
        {
            float myPartStep = 1.0f / (TYPES_COUNT - 1);

            uvPoints = new Vector2[TYPES_COUNT];
            //! Создаем uvPoints для всех типов
            for (int i = 0; i < uvPoints.Length; ++i)
            {
                var offsetX = myPartStep * i;
                uvPoints[i] = new Vector2(offsetX + 0.02f, 0.5f);
            }
            
            //! Создаем объечт игрового мира (сетка просвета)
            Resource<Texture> t = Core.resourceManager.getResource<Texture>(str_Textures_temp_spots);
            
            myRenderer = this.addComponent<MeshRenderer>();
            
            myMaterial = MaterialUtils.allocMaterialComplexTint("spot");
            myMaterial.mainTexture = t.resObject;
            myMaterial.color = new Color(1f, 1.0f, 1.0f, 0.25f);
            myRenderer.material = myMaterial;
            useAlphaWithCollider = true;
           
        }

        public void setAlpha(float alpha)
        {
            var r = GetComponent<MeshRenderer>();
            var c = r.material.color;
            c.a = alpha;
            r.material.color = c;
        }

        public void setup(float radius, bool createAndRegisterCollider = true)
        {
            myMesh = MeshUtils.createCircleMesh(12, radius);
            
            MeshFilter mf = this.addComponent<MeshFilter>();
            mf.mesh = myMesh;

            if (createAndRegisterCollider)
            {
                addCollider();
            }
        }

        public void addCollider()
        {
            if (myCollider == null)
            {
                myCollider = this.addComponent<MeshCollider>();
            }

            registerForUpdates();
            registerHoverCollider(myCollider);
        }

        public void setCustomColor(string colorCode)
        {
            if (!isCustomColor)
            {
                setFrame(0);
                Resource<Texture> t = Core.resourceManager.getResource<Texture>(str_Textures_temp_white);
                myMaterial.mainTexture = t.resObject;
                myRenderer.material = myMaterial;
                isCustomColor = true;
            }
            
            var color = StringUtils.fromHex(colorCode);
            myRenderer.material.color = color;
        }

        public void removeCollider()
        {
            clearHoverCollider();
            unRegisterForUpdates();
        }

        public int getType()
        {
            return myType;
        }

        public void setType(int index)
        {
            myType = index;
            setFrame(index);
        }

        public void setFrame(int index)
        {
            int vertCount = myMesh.vertices.Length;
            Vector2[] uv = new Vector2[vertCount];
            for (int i = 0; i < vertCount; ++i)
            {
                uv[i] = uvPoints[index];
            }
            myMesh.uv = uv;
        }

        
        //! Вызывается при остановке перетаскивания
        protected override void onStopDrag()
        {
            DDHelper.stopDrag();
        }

        
        //! Внутренний объект вызывается при перетаскивании
        //! \param delta Расстояние перетаскивания
        //! \param mouse Координаты мыши
        protected override void onDrag(Vector3 delta, Vector3 mouse)
        {
            if (DDHelper.drag(this.transform.position, delta, mouse))
            {
                myWasDown = false;
            }
        }
        
        //! \brief При нажатии на кнопку мыши
        //! \param isRButton Была ли нажата правая кнопка мыши
        protected override void onMouseDown(bool isRButton = false)
        {
            if (isRButton)
            {
                //! Правую кнопку мыши не обрабатываем
                return;
            }
            
            //! Если над этим объектом находится какой-либо другой объект, ничего не делаем
            if (Core.windowManager.getTopCollision().collider != getHoverCollider())
            {
                return;
            }
            //! Отмечаем, что была нажата кнопка мыши
            myWasDown = true;
        }

        
        //! \brief Отжатие кнопки мыши
        //! \param isRButton Была ли отжата правая кнопка мыши
        protected override void onMouseUp(bool isRButton = false)
        {
            if (isRButton)
            {
                //! Если была отжата правая кнопка мыши, ничего не делаем
                return;
            }
            
            //! Если на объект не была нажата кнопка мыши, значит, было перемещение объекта за мышью, ничего не делаем
            bool isClick = myWasDown;
            myWasDown = false;
            
            //! Если над этим объектом находится какой-либо другой объект, ничего не делаем
            if (Core.windowManager.getTopCollision().collider != getHoverCollider())
            {
                return;
            }
            
            //! Если был клик (не перемещение объекта за мышью, он был по объекту нажат и на него отжат)
            if (isClick && myClickDelegate != null)
            {
                myClickDelegate();
            }
        }
        
        protected override void onDestroyEvent()
        {
            MaterialUtils.freeMaterialComplexTint(myMaterial);
            MeshUtils.freeMesh(myMesh);
        }
    }
}
