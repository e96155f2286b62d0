/*
 * Base type for install prerequisites. Each subclass supplies a display Name and a Define method
 * that inspects the machine and sets the protected flags. Callers read those flags through the
 * public properties after Define has run.
 */
namespace InstInterface.Requirements
{
	using System;

	public abstract class ProductRequirement:IEquatable<ProductRequirement>
	{
		protected bool isAvailable;
		protected bool isWarning;
		protected string _warningText;
		protected string _externalLink;
		protected bool _needReboot;
		protected bool _breakProccess;
		protected bool _noAddSoftware;

		public abstract string Name { get; }

		public bool IsAvailable
		{
			get { return isAvailable; }
		}

		public bool IsWarning
		{
			get { return isWarning; }
		}

		public string WarningText
		{
			get { return _warningText; }
			protected set { _warningText = value; }
		}

		public string ExternalLink
		{
			get { return _externalLink; }
			protected set { _externalLink = value; }
		}

		public bool NeedReboot
		{
			get { return _needReboot; }
			protected set { _needReboot = value; }
		}

		public bool BreakProccess
		{
            get { return _breakProccess; }
            protected set { _breakProccess = value; }
		}

		/// <summary>
		/// Publicly settable. DotNetFrameworkRequirement reads it to skip detection and
		/// installation.
		/// </summary>
		public bool NoAddSoftware
		{
			get { return _noAddSoftware; }
			set { _noAddSoftware = value; }
		}

		public abstract void Define();

		/// <summary>
		/// Equality is by Name alone, so two different requirement types with the same Name compare
		/// equal. A null argument throws NullReferenceException.
		/// </summary>
		public bool Equals(ProductRequirement other)
        {
            return this.Name == other.Name;
		}
	}
}
