// Stand-in for the host's activity base (Calbevex.BELVIZA.Core): the designer validates an
// activity and the runtime runs it through Execute. Only the members the activity calls.
using System;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;

namespace Calbevex.BELVIZA.Core
{
	public class WindowActivity : Activity
	{
		public bool IsBlocking { get; set; }

		public virtual void Validate(ValidationErrorCollection errors)
		{
		}

		/// <summary>
		/// The host's run call.
		/// </summary>
		public void Execute()
		{
			OnExecute();
		}

		protected virtual void OnExecute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ResultPropertyAttribute : Attribute
	{
		public ResultPropertyAttribute(bool isResult)
		{
		}
	}
}
