/*
 * Describes one custom panel button: its caption, its index and the factory that builds the panel.
 * Set DlpPolicy and DefaultPolicyBody before reading CustomPanel, because each read asks the
 * factory for an instance built from those two values, and unset ones arrive as null.
 */
using System;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	public class CustomPanelArgs
	{
		ICustomPanelFactory _customPanelFactory;
		string	_buttonCaption;
		int		_buttonIndex;

		#region Public properties.

		DlpPolicy	_protectorPolicy;
		SecurityPolicyFormatter _defaultPolicyBody;

		public DlpPolicy DlpPolicy
		{
			set { _protectorPolicy = value; }
		}

		public ICustomPanel CustomPanel
		{
			get 
			{ 
                // Each read calls the factory again; no panel is kept here.
                return _customPanelFactory.GetInstance(_protectorPolicy, _defaultPolicyBody);
			}
		}

		public string ButtonCaption
		{
			get
			{return _buttonCaption;}
		}

		public int ButtonIndex
		{
			get
			{return _buttonIndex;}
		}

		public SecurityPolicyFormatter DefaultPolicyBody
		{
			set 
			{
				if (value == null)
					throw  (new ArgumentNullException("value"));

		        _defaultPolicyBody = value;
			}
		}

		#endregion

        public CustomPanelArgs(ICustomPanelFactory customPanelFactory, string buttonCaption, int buttonIndex)
		{
            _customPanelFactory = customPanelFactory;
			_buttonCaption		= buttonCaption;
			_buttonIndex		= buttonIndex;
		}
	}
} 
