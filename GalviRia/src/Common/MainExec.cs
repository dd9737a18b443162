/*
 * Runs one piece of work on a BackgroundWorker thread and then a follow-up callback when it
 * completes. Process stores both delegates in instance fields and starts the worker. The DoWork
 * handler then calls dowork, and the RunWorkerCompleted handler calls callback.
 */
using GalviRia.Forms;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalviRia.Common
{
    public class MainExec
    {
        public DoWorkMethod dowork = null;
        public CallBackMethod callback = null;
        public delegate void DoWorkMethod();
        public delegate void CallBackMethod();

        /// <summary>
        /// 抽象执行的方法
        /// </summary>
        /// <param name="args1"></param>
        /// <param name="args2"></param>
        public void Process(DoWorkMethod args1, CallBackMethod args2)
        {
            try
            {
                // The delegates live in fields, so calling Process again on the same instance
                // before an earlier run finishes changes what that run invokes.
                this.dowork = args1;
                this.callback = args2;
                BackgroundWorker bw = new BackgroundWorker();
                bw.WorkerReportsProgress = true;
                bw.WorkerSupportsCancellation = true;
                bw.DoWork += new DoWorkEventHandler(modifybw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(modifybw_RunWorkerCompleted);
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 异步处理的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifybw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = (BackgroundWorker)sender;
                // An exception from the work is swallowed here, so the callback still runs
                // afterwards.
                dowork.Invoke();
                worker.ReportProgress(100);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 执行完异步以后，返回UI线程执行的回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifybw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // RunWorkerCompleted is raised through the synchronization context captured by
                // RunWorkerAsync, so when Process is called from the UI thread the callback runs
                // there.
                callback.Invoke();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
