using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
	/// <summary>
	/// Класс-расширение для интерфейса.
	/// </summary>
	public static class RendererEntitiesExt
	{
		/// <summary>
		/// Возвращает описанный вокруг фигур прямоугольник.
		/// </summary>
		public static DALSARIO.Geometry.RectangleD GetBoundingBox(this IRendererEntities entities)
		{
			// Null entries are dropped here because the bounding box is computed over every figure
			// passed in, and a null one would fail.
			vdEntities e = new vdEntities(entities.Figures.Where(f => f != null).ToArray());
			var box = e.GetBoundingBox(true, true);

			// With no figures, or none that have extent, the result is null rather than a
			// zero-sized rectangle, so callers must check for null.
			if (box.IsEmpty) return null;

			// The rectangle takes its origin from the bottom-left corner, because drawing
			// coordinates grow upward.
			return new DALSARIO.Geometry.RectangleD(box.Left, box.Bottom, box.Width, box.Height);
		}

		/// <summary>
		/// Обновить фигуры.
		/// </summary>
		public static void Update(this IRendererEntities entities)
		{
			// Unlike GetBoundingBox, this loop does not skip nulls, so every figure must be
			// non-null.
			foreach (vdFigure figure in entities.Figures)
			{
				figure.Update();
			}
		}
	}

	/// <summary>
	/// Класс для рендера одной фигуры.
	/// </summary>
	public class SingleEntity<T> : IRendererEntities
		where T : vdFigure
	{
		/// <summary>
		/// Отрисованная фигура.
		/// </summary>
		public T Figure { get; }

		/// <summary>
		/// Констурктор класса.
		/// </summary>
		public SingleEntity(T figure)
		{
			Figure = figure;
		}

		/// <summary>
		/// Объекты для отрисовки.
		/// </summary>
		public IEnumerable<vdFigure> Figures
		{
			// An iterator is used so each enumeration yields the current Figure, which may be null
			// if one was passed in.
			get { yield return Figure; }
		}
	}

	/// <summary>
	/// Класс для объедения фигуры ради рендера
	/// </summary>
	public class GeneralEntities : IRendererEntities
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public GeneralEntities(params vdFigure[] figures)
		{
			// The array is copied, so later changes to the caller's array do not reach this group.
			Figures = figures.ToList();
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public GeneralEntities(IEnumerable<vdFigure> figures)
		{
			Figures = figures.ToList();
		}

		/// <summary>
		/// Фигуры для отрисовки.
		/// </summary>
		public IEnumerable<vdFigure> Figures { get; private set; }
	}
}
