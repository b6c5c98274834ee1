using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalraLio.MyGym.View
{
	/// <summary>
	/// Queue of jobs that also executes them (e.i. takes and starts to execute a job), that is
	/// when a job in the queue has finished, queue takes and starts next one and so on while there
	/// are some jobs in a queue.
	/// 
	/// For most times we pretend that job CANNOT FAIL. (at least for now, but it seems it could be
	/// extended to make it. As an option we need to make a wrapper for job to pass its result to.
	/// so it goes - wrapper of the job returns what it returns but also saves its result to
	/// the object benign passed to wrapper). So, we pretend to finish the job.
	/// 
	/// This class is the implementation of the queue using list-based approach.
	/// </summary>
	public class JobsQueue
	{
		/// <summary>
		/// Represents a job or a work unit.
		/// 
		/// Can be just coroutine or wrapper of it, that passes the job result to other place to
		/// save it for example.
		/// </summary>
		protected struct JobInfo
		{
			/// <summary>
			/// The enumerator is advanced directly by JobWrapper. A job that has already been
			/// partly iterated resumes from where it stopped.
			/// </summary>
			public IEnumerator job;

			public JobInfo(IEnumerator job)
			{
				this.job = job;
			}
		}

		/// <summary>
		/// Default number of jobs to allocate memory for.
		/// </summary>
		private const int initialJobsCount = 12;

		/// <summary>
		/// Component to own the queue, so we can launch its coroutine through it.
		/// </summary>
		private MonoBehaviour owner;

		/// <summary>
		/// Jobs queue.
		/// </summary>
		private List<JobInfo> jobsQueue;

		/// <summary>
		/// Initializes a new instance of the <see cref="JobsQueue"/> class.
		/// </summary>
		/// <param name="owner">Owner.</param>
		/// <param name="initialJobsCount">Initial jobs count.</param>
		public JobsQueue(MonoBehaviour owner, int initialJobsCount = initialJobsCount)
		{
			this.owner = owner;
			this.jobsQueue = new List<JobInfo>(initialJobsCount);
		}

		/// <summary>
		/// Gets number of jobs in the queue.
		/// </summary>
		/// <value>Jobs count.</value>
		public int JobsCount
		{
			get
			{
				return jobsQueue.Count;
			}
		}

		/// <summary>
		/// Puts specified job to in a queue.
		/// </summary>
		/// <param name="jobCoroutine">Job.</param>
		public void QueueJob(IEnumerator jobCoroutine)
		{
			// The job at index 0 is the one running. It stays in the list until it finishes, so
			// Count == 1 after Add means nothing else is running.
			jobsQueue.Add(new JobInfo(jobCoroutine));

			// if it is a first job in the queue - go go go!
			if (jobsQueue.Count == 1)
			{
				// Coroutines run on the owner. If the owner is disabled or destroyed, the running
				// job stops and is never removed, so later jobs never start.
				owner.StartCoroutine(JobWrapper(jobsQueue[0]));
			}
			// if not - it has to wait while other (already started) jobs are done, so queue takes
			// just puts it into a queue.
		}

		/// <summary>
		/// Wrapper over a job.
		/// 
		/// Could be used to save work result or some additional code (i.e. for debug or logging).
		/// </summary>
		/// <returns>The wrapper's result.</returns>
		/// <param name="jobInfo">Job information.</param>
		private IEnumerator JobWrapper(JobInfo jobInfo)
		{
			// run specified job
			while(jobInfo.job.MoveNext())
			{
				yield return jobInfo.job.Current;
			}

			// when done - remove it from a queue and start next one (unless this one is last)
			if (jobsQueue.Count > 0)
			{
				// Removal happens only after the job has run to the end. An exception inside a job
				// leaves it at index 0 and stalls the whole queue.
				jobsQueue.RemoveAt(0);

				if (jobsQueue.Count > 0)
				{
					// Chaining happens here, so only one job runs at a time, in the order queued.
					owner.StartCoroutine(JobWrapper(jobsQueue[0]));
				}
			}
		}
	}
}
