// The maker's temporal manager: how much it is day, night and season now (0..1 each); tells listeners when they change.
using System;

namespace TemporalSystem
{
	public class TemporalManager : Singleton<TemporalManager>
	{
		public event Action OnTimeChanged;

		protected float _dayScale;
		protected float _nightScale;
		protected float _seasonScale;

		public float dayScale
		{
			get { return _dayScale; }
			set { UpdateScales(value, _nightScale, _seasonScale); }
		}

		public float nightScale
		{
			get { return _nightScale; }
			set { UpdateScales(_dayScale, value, _seasonScale); }
		}

		public float seasonScale
		{
			get { return _seasonScale; }
			set { UpdateScales(_dayScale, _nightScale, value); }
		}

		public void UpdateScales(float dayScale, float nightScale, float seasonScale)
		{
			_dayScale = dayScale;
			_nightScale = nightScale;
			_seasonScale = seasonScale;

			if (OnTimeChanged != null)
			{
				OnTimeChanged();
			}
		}
	}
}
