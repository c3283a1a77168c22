namespace TalbevikCor
{
    /// <summary>
    /// 某一类属性的绘制器. 面板用 PropertyDrawer.SetProperty(IProperty) 绑定时, 转交给类型化的 SetProperty.
    /// </summary>
    public abstract class PropertyDrawer<T> : PropertyDrawer where T : class, IProperty
    {
        /// <summary>
        /// 绑定的属性.
        /// </summary>
        protected T reference;

        /// <summary>
        /// 默认只记下属性再调用 onSetProperty; 子类可改写来同时填好界面.
        /// </summary>
        public virtual void SetProperty(T property)
        {
            reference = property;
            onSetProperty();
        }

        protected virtual void onSetProperty()
        {
        }

        protected override void onSetPropertyDrawer()
        {
            SetProperty(property as T);
        }
    }
}
