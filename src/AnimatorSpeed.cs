/*
 * Copies a serialized speed onto an Animator whenever the component is validated, fetching the
 * Animator from this object if unset.
 */
using UnityEngine;

public class AnimatorSpeed : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private float speed = 1;
	#endregion

	#region Properties
	private Animator Animator
	{
		get
		{
			if (_animator == null)
			{
				_animator = this.GetComponent<Animator>();
			}

			return _animator;
		}
	}

	#endregion

	public void OnValidate()
	{
		this.Animator.speed = speed;
	}
}
