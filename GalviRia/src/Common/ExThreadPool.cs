/*
 * Queues threads with their start arguments and, once startPool runs, starts them in queue order
 * from a background task while keeping no more than MaxThread of them unfinished at a time.
 * addThread appends [Thread, argument] pairs to the shared threadPool list under a lock. The pump
 * reads that list through poolCount and poolEntry, and isAlive and stopPool inspect the same
 * entries. The count is re-read on each pass, so entries added while the pump is still running get
 * started. Entries added after the pump reaches the end are never started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalviRia.Common
{
    public class ExThreadPool
    {

        public void setMaxThread(int maxthread)
        {
            this.MaxThread = maxthread;
        }
        public int getMaxThread()
        {
            return this.MaxThread;
        }
        public int getCount()
        {

            return this.threadPool.Count();
        }
        /// <summary>
        /// Each entry is a two-element array: index 0 holds the Thread, index 1 the object later
        /// passed to Thread.Start.
        /// </summary>
        public List<object[]> threadPool = new List<object[]>();

        /// <summary>
        /// The running pump reads this field at every limit check, so changing it affects the next
        /// check.
        /// </summary>
        public int MaxThread = 10;

        public ExThreadPool() { }


        public ExThreadPool(int maxpoolsize)
        {
            this.MaxThread = maxpoolsize;
        }

        public void addThread(ParameterizedThreadStart ts,object args)
        {

            // The thread is only created here; startPool is what starts it.
            Thread thread = new Thread(ts);
            object[] obj = new object[2];
            obj[0] = thread;
            obj[1] = args;
            lock (threadPool)
            {
                threadPool.Add(obj);
            }
        }

        private int poolCount()
        {
            lock (threadPool)
            {
                return threadPool.Count;
            }
        }

        private object[] poolEntry(int index)
        {
            lock (threadPool)
            {
                return threadPool[index];
            }
        }

        /// <summary>
        /// 判断线程池是否有线程存活
        /// </summary>
        /// <returns></returns>
        public  bool isAlive()
        {
            // An entry still waiting in the queue is Unstarted, not Stopped, so it also makes this
            // return true.
            foreach (object[] obj in threadPool)
            {
                if (!(obj[0] is Thread)) continue;
                Thread thread = (Thread)obj[0];
                if (thread.ThreadState == ThreadState.Stopped) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 开启线程池
        /// </summary>
        public  void startPool()
        {
            Task.Factory.StartNew(() =>
            {
                // iStart walks the queue; iThread counts threads started but not yet seen as
                // Stopped.
                int iStart = 0; //线程队列游标
                int iThread = 0;
                List<Thread> threadlist = new List<Thread>(); //线程池
                while (iStart < poolCount())
                {
                    object[] objlist = poolEntry(iStart);
                    iStart++;
                    iThread++;
                    Thread.Sleep(100);
                    Thread thread = (Thread)objlist[0];
                    object args = objlist[1];
                    // Background threads do not keep the process alive once the foreground threads
                    // have exited.
                    thread.IsBackground = true; //设置后台线程标志
                    threadlist.Add(thread); //添加进线程池
                    thread.Start(args); //开启线程
                    // The limit is checked after each start. With MaxThread 2 the pump starts A,
                    // starts B, then polls every 500 ms until A or B stops before taking the next
                    // entry. With MaxThread 1 or less the threads run one after another.
                    while (true)
                    {
                        if (iThread >= MaxThread) //线程池数量达到最大值
                        {
                            Thread tn = null;
                            for (int i = 0; i < threadlist.Count; i++)
                            {
                                tn = threadlist[i];
                                if (tn == null) continue; //为空则跳过，线程池槽位已经释放
                                
                                if (tn != null && tn.ThreadState == ThreadState.Stopped) //如果线程状态停止则释放槽位
                                {
                                    // Nulling the slot makes each stopped thread lower iThread
                                    // only once.
                                    threadlist[i] = null;
                                    iThread--; //线程池当前数量
                                }
                                    
                            }
                            Thread.Sleep(500);
                            continue;
                        }
                        break;
                    }
                }
            });
               

        }
        /// <summary>
        /// 停止线程池
        /// </summary>
        public  void stopPool()
        {
            if (threadPool == null || threadPool.Count <= 0) return;

            try
            {
                // The first exception ends this loop and is swallowed, so the threads after it are
                // not aborted.
                for (int i = 0; i < threadPool.Count; i++)
                {
                    object[] objlist = threadPool[i];
                    Thread thread = objlist[0] as Thread;
                    thread.Abort();
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
