namespace IxdaDor
{
    /// <summary>
    /// <ProcessEventType, Action> 进程基类
    /// 若要使用该进程，1/创建实例，实现process方法 2/在ProcessManager中进行初始化
    /// </summary>
    public abstract class BaseProcess
    {
        private readonly ProcessEvent _event;//事件体
        private readonly ProcessEventType _eventType;//保存事件集合中的事件类型（事件体包含事件类型集合，这里是单个事件类型）

        /// <summary>
        /// 具体进程 子类实现
        /// </summary>
        public abstract void Process();

        /// <summary>
        /// 构造函数赋初始值
        /// </summary>
        /// <param name="evt">事件类型,用于定位事件体中的事件</param>
        protected BaseProcess(ProcessEventType evt)
        {
            this._eventType = evt;
            this._event = Singleton<ProcessEvent>.Instance;
        }

        /// <summary>
        /// 检查是否存在进程
        /// </summary>
        /// <returns>true 表示当前存在该进程</returns>
        public virtual bool IsProcess() { return _event.HasEvent(this._eventType); }

        /// <summary>
        /// 获取处理事件的param参数
        /// </summary>
        /// <returns></returns>
        public object GetParam() { return _event.GetParam(_eventType); }

        /// <summary>
        /// 进程处理完成（将该事件的状态设置为关闭）
        /// </summary>
        public virtual void Complete() { _event.RemoveEvent(this._eventType); }
    }

    /// <summary>
    /// 事件体（逻辑功能：包含一个字典，键是事件类型枚举值，值是事件参数）
    /// </summary>
    public sealed class ProcessEvent : Singleton<ProcessEvent>
    {
        private readonly System.Collections.Generic.Dictionary<ProcessEventType, System.Object> _events = new System.Collections.Generic.Dictionary<ProcessEventType, object>();//事件集合 键为事件类型 值为事件参数

        public System.Collections.Generic.Dictionary<ProcessEventType, System.Object> Events { get { return _events; } }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="type">事件的类型</param>
        /// <param name="param">事件参数</param>
        public void AddEvent(ProcessEventType type, object param = null) { this._events[type] = param; }

        /// <summary>
        /// 检测是否存在该类型事件
        /// </summary>
        /// <param name="type">事件类型</param>
        /// <returns>如果存在 返回true；如果不存在 返回false</returns>
        public bool HasEvent(ProcessEventType type) { return this._events.ContainsKey(type); }

        /// <summary>
        /// 获取指定事件类型的param内容
        /// </summary>
        /// <param name="type">事件类型</param>
        /// <returns>param属性</returns>
        public System.Object GetParam(ProcessEventType type) { return this._events[type]; }

        /// <summary>
        /// 移除（在BaseProcess的Complete中被动调用）
        /// </summary>
        /// <param name="type">事件类型</param>
        public void RemoveEvent(ProcessEventType type) { this._events.Remove(type); }
    }
}
