/*
 * Holds the state and timing shared by transfer tasks: a static index counter, throttle and retry
 * intervals, the current cancellation source, the cached OSS client and authorization, and the
 * progress flags. Subclasses implement StartAsync and ReportState. Stop sets the state to None
 * before cancelling, and the subclasses' retry callbacks check for that state.
 */
using Aliyun.OSS;
using Polly;
using PririVio.Model.EventModels.Transfer;
using PririVio.Model.Emun;

using GalviRia.Trasnfer.Args;
using GalviRia.Trasnfer.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalviRia.Trasnfer.Tasks
{
	public abstract class TransfeTaskBase
	{
		internal static int index = 0;
		/// <summary>
		/// ReportProgress uses these two intervals to limit how often UI events and database writes
		/// happen.
		/// </summary>
		internal static readonly TimeSpan UIUpdateSpan = TimeSpan.FromMilliseconds(200);
		internal static readonly TimeSpan DBUpdateSpan = TimeSpan.FromSeconds(5);

		/// <summary>
		/// Wait between attempts in every retry policy.
		/// </summary>
		internal static readonly TimeSpan RetrySpan = TimeSpan.FromSeconds(5);

		internal static readonly TimeSpan DurationOfBreakSpan = TimeSpan.FromMinutes(1);
		
		public int Index { get; set; }

		public long? TransferdSize { get; set; }
		public long? TotalSize { get; set; }

		public Guid TaskId { get; set; }

		public PririVio.Model.Emun.FileType fileType { get; set; }

		/// <summary>
		/// True for Begin, Check, Ready and Wait; None, Failed and any other state give false.
		/// </summary>
		public bool IsTransfering
		{
			get
			{
				return State == TransferState.Begin||  State == TransferState.Check || State == TransferState.Ready  || State == TransferState.Wait;
			}
		}
		public TransferState State { get; set; } = TransferState.None;

		internal DateTime lastPublishTime = DateTime.MinValue;

		internal  DateTime lastRecordTime = DateTime.MinValue;

		/// <summary>
		/// RefreshCts replaces this at each start; Stop cancels whichever source is current.
		/// </summary>
		internal CancellationTokenSource cts = new CancellationTokenSource();

		internal readonly AuthorizationService authorizationService = new AuthorizationService();
		


		internal OssClient client { get; set; }
		internal OssAuthorization Authorization { get; set; }

		internal IProgress<long> progressReport = null;

		internal bool reportProgress;

		internal bool HasFinishedTransferd = false;

		internal void RefreshCts()
		{
			cts = new CancellationTokenSource();
		}

		
		/// <summary>
		/// A token from a CancellationTokenSource can always be cancelled, so this branch runs even
		/// when the task isn't transferring.
		/// </summary>
		public virtual void Stop()
		{
			if (cts.Token.CanBeCanceled)
			{
				State = TransferState.None;
				cts.Cancel();

			}
		}

		internal virtual void ReportState(TransferState state)
		{
			State = state;
			ReportState();
		}
		internal abstract Task StartAsync(Action finishedAction = null, Action breakAction = null);

		internal abstract void ReportState(string desc1 = null, string desc2 = null);

		public static object RenameLoack = new object();
		internal static readonly object LockDB = new object();
	}
}
