// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel and its Compiler and
// Design namespaces), which Mono does not implement: only the members the activity calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;

namespace System.Workflow.ComponentModel
{
	public class PropertyMetadata
	{
		public PropertyMetadata(object defaultValue)
		{
			DefaultValue = defaultValue;
		}

		public object DefaultValue { get; private set; }
	}

	public class DependencyProperty
	{
		private DependencyProperty(PropertyMetadata metadata)
		{
			DefaultMetadata = metadata;
		}

		public PropertyMetadata DefaultMetadata { get; private set; }

		/// <summary>
		/// Name and types are ignored here, unlike Workflow Foundation, which keeps them on the
		/// property.
		/// </summary>
		public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
		{
			return Register(name, propertyType, ownerType, null);
		}

		public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
		{
			return new DependencyProperty(defaultMetadata);
		}
	}

	public class Activity
	{
		private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

		public string Name { get; set; }

		/// <summary>
		/// A property never set reads as its metadata's default value, else null.
		/// </summary>
		public object GetValue(DependencyProperty dependencyProperty)
		{
			object value;
			if (values.TryGetValue(dependencyProperty, out value))
			{
				return value;
			}
			return dependencyProperty.DefaultMetadata == null ? null : dependencyProperty.DefaultMetadata.DefaultValue;
		}

		public void SetValue(DependencyProperty dependencyProperty, object value)
		{
			values[dependencyProperty] = value;
		}
	}
}

namespace System.Workflow.ComponentModel.Compiler
{
	public class ValidationError
	{
		/// <summary>
		/// errorNumber and isWarning are dropped here, unlike Workflow Foundation, which exposes
		/// ErrorNumber and IsWarning.
		/// </summary>
		public ValidationError(string errorText, int errorNumber, bool isWarning, string propertyName)
		{
			ErrorText = errorText;
			PropertyName = propertyName;
		}

		public string ErrorText { get; private set; }
		public string PropertyName { get; private set; }
	}

	public class ValidationErrorCollection : Collection<ValidationError>
	{
	}
}

namespace System.Workflow.ComponentModel.Design
{
	[Serializable]
	public class ActivityToolboxItem : ToolboxItem
	{
		public ActivityToolboxItem(Type type)
			: base(type)
		{
		}
	}

	public class BindUITypeEditor : UITypeEditor
	{
	}
}
