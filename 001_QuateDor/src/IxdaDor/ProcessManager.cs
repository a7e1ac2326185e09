/*
 * Runs registered BaseProcess objects against the shared ProcessEvent table. Process lets each one
 * whose event type is present handle it and then clears that event. IsProcessFinish reports true
 * once no registered process has a pending event.
 */
using System.Collections.Generic;

namespace IxdaDor
{
    /// <summary>
    /// 进程管理器基类
    /// </summary>
    public abstract class ProcessManager
    {
        /// <summary>
        /// 保存各进程的列表
        /// </summary>
        protected readonly System.Collections.Generic.List<BaseProcess> Processes = new System.Collections.Generic.List<BaseProcess>();

        /// <summary>
        /// 初始化进程（子类中要实现加载哪些进程）
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// 调用各个进程的方法
        /// </summary>
        public void Process()
        {
            // Count is read once, so processes appended during this pass are not run until a later
            // call.
            int count = Processes.Count;
            for (int i = 0; i < count; ++i)
            {
                var item = Processes[i];
                if (!item.IsProcess()) { continue; }
                item.Process();
                // Complete removes the event, so each AddEvent is handled once.
                item.Complete();

            }
        }

        /// <summary>
        /// 检查是否所有进程已结束
        /// </summary>
        /// <returns>true 表示进程已经结束 false 表示当前进程正在运行</returns>
        public bool IsProcessFinish()
        {
            int count = Processes.Count;
            for (int i = 0; i < count; ++i)
            {
                var item = Processes[i];
                if (item.IsProcess()) { return false; }
            }
            // An empty process list counts as finished.
            return true;
        }
    }
}
