using System;

namespace Elvizo.ESD.Common.Applications.Execution.Runner
{
	/// <summary>
	/// Summary description for ProcessFlowRunnerException.
	/// </summary>
	public class ProcessFlowRunnerException : System.Exception
	{
		/// <summary>
        /// Creates an instance of the <see cref="ProcessFlowRunnerException"/> class.
		/// </summary>
		public ProcessFlowRunnerException()
		{
		}
		
		/// <summary>
        /// Creates an instance of the <see cref="ProcessFlowRunnerException"/> class.
		/// </summary>
		public ProcessFlowRunnerException( string message ) : base( message )
		{
		}
		
		/// <summary>
        /// Creates an instance of the <see cref="ProcessFlowRunnerException"/> class. 
		/// </summary>
		public ProcessFlowRunnerException( string message, Exception innerException ) : base ( message, innerException )
		{
		}
	}
}
