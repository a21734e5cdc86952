/*
 * Describes a level select element that can be prepared and animated, and that raises focus
 * changes carrying a Transform.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
	public interface IAnimatableElement
	{
		event Action<Transform> FocusChanged;
        void Prepare();
        bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast);
        Transform StartFocusTransform{get;}
	}
}
