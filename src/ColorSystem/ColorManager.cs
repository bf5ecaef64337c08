// The maker's colour manager: the two primary colours of the scene; tells listeners when they change.
using System;
using UnityEngine;

namespace ColorSystem
{
	public class ColorManager : Singleton<ColorManager>
	{
		public event Action OnColorsChanged;

		protected Color _primaryColor1 = Color.white;
		protected Color _primaryColor2 = Color.white;

		public Color primaryColor1
		{
			get { return _primaryColor1; }
			set
			{
				_primaryColor1 = value;
				NotifyColorsChanged();
			}
		}

		public Color primaryColor2
		{
			get { return _primaryColor2; }
			set
			{
				_primaryColor2 = value;
				NotifyColorsChanged();
			}
		}

		protected void NotifyColorsChanged()
		{
			if (OnColorsChanged != null)
			{
				OnColorsChanged();
			}
		}
	}
}
