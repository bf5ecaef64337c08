/*
 * Wraps CalibrationUI in a collapsible UI block: the block's transition value also scales the
 * container uniformly, the hint text is shown only while collapsible, and the expand, collapse and
 * remove hooks are forwarded unchanged to CalibrationUI, which starts and stops calibration in
 * them.
 */
using UnityEngine;	

namespace BellaLix {	
public class CalibrationUIBlock : UserInterface.BasicUIBlock
{	
	[SerializeField] [NotNull] protected CalibrationUI _calibrationUI;
	[SerializeField] [NotNull] protected GameObject _container;
	[SerializeField] [NotNull] protected GameObject _hintText;
	
	override public float transition { set {
		
		base.transition = value;
		
		float scale = value;
		_container.transform.localScale = _container.transform.localScale.SetX(scale).SetY(scale).SetZ(scale);
	} }
	
	override protected bool collapsible {
		
		set {
			
			base.collapsible = value;
			_hintText.SetActive(collapsible);
		}
	}
	
	override protected void OnWillExpand ()
	{
		_calibrationUI.OnOwnerWillExpand();
	}
	
	override protected void OnWillCollapse ()
	{
		_calibrationUI.OnOwnerWillCollapse();
	}
	
	override protected void OnWillRemove ()
	{
		_calibrationUI.OnOwnerWillRemove();
	}
}
}
