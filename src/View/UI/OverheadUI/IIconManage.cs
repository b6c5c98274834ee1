/*
 * Declares an overhead icon that can be sorted against other icons through IComparer. It updates
 * its position and scale from the main camera, the canvas camera and the zoom settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
	public interface IIconManage : IComparer<IIconManage>
	{
		bool IsVisible { get; }
		int SortingLayer { get; }
		Transform Transform { get; }

		bool UpdatePositionAndScale(Camera mainCamera, Camera canvasWorldCamera,
			bool forceUpdate, bool allowScale, ZoomSettings zoomSettings);
	}
}
