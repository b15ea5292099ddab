using System.Collections.Generic;
using VcrApp.Windows;

namespace VcrApp.Code.Controllers
{
	public abstract class AbstractEditorWindowStrategy
	{
		/// <summary>
		/// Editor UI window
		/// </summary>
		public IConditionTemplateEditorWindow Window { get; set; }

		public abstract void SubmitChanges(); // Меняет значения на View
		public abstract void Show(Dictionary<string, object> initData); // Показывает View


		/// <summary>
		/// Применит все текущие изменения к шаблонам
		/// </summary>
		public virtual void ApplyAll()
		{
		}

		/// <summary>
		/// Закрывает окно редактирования
		/// </summary>
		public abstract void Close();
	}
}
