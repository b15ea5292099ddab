/*
 * Keeps one shared registry of three editor strategies and routes show, submit, apply and close
 * calls to whichever strategy an instance has selected. SetStrategy closes the previous strategy
 * before switching. Submitting and applying mark the current report dirty before delegating.
 * Submitting and closing release the condition information panel afterwards.
 */
using System;
using System.Collections.Generic;
using VcrApp.Code.Configs;
using VcrApp.UC.ReportEditor.Condition;

namespace VcrApp.Code.Controllers
{
	public class EditorsWindowsController
	{
		/// <summary>
		/// The registry is static, so every controller instance shares the same strategy objects
		/// and their open windows. Add throws if two configured names are equal.
		/// </summary>
		public static Dictionary<string, AbstractEditorWindowStrategy> _strategies =
			new Dictionary<string, AbstractEditorWindowStrategy>();

		static EditorsWindowsController()
		{
			_strategies.Add(EditorsWindowsControllerConfig.ConditionEditorName,
				EditorsWindowsControllerConfig.ConditionEditorWindowStrategy);

			_strategies.Add(EditorsWindowsControllerConfig.TiresEditorName,
				EditorsWindowsControllerConfig.TiresEditorWindowStrategy);

			_strategies.Add(EditorsWindowsControllerConfig.SmallEditorName,
				EditorsWindowsControllerConfig.SmallEditorWindowStrategy);
		}

		/// <summary>
		/// Current working on strategy
		/// </summary>
		public AbstractEditorWindowStrategy Strategy { get; set; }

		public static AbstractEditorWindowStrategy GetConditionEditorWindowStrategy()
		{
			// Strategies are looked up by their configured names, which the static constructor
			// always adds.
			return _strategies[EditorsWindowsControllerConfig.ConditionEditorName];
		}

		public static AbstractEditorWindowStrategy GetSmallEditorWindowStrategy()
		{
			return _strategies[EditorsWindowsControllerConfig.SmallEditorName];
		}

		public static AbstractEditorWindowStrategy GetTiresEditorWindowStrategy()
		{
			return _strategies[EditorsWindowsControllerConfig.TiresEditorName];
		}

		public void SetStrategy(AbstractEditorWindowStrategy strategy)
		{
			if (Strategy != null)
			{
				Strategy.Close();
			}

			Strategy = strategy;
		}

		public void Show(Dictionary<string, object> initData)
		{
			if (Strategy != null)
			{
				Strategy.Show(initData);
				return;
			}

			// Show requires SetStrategy to have been called first.
			throw new ArgumentException("You must set editor window strategy before use it");
		}

		//Внесет изменения в шаблон, установленный стратегией
		//!Все стратегии - оболочки
		public void SubmitChanges()
		{
			ContentController.ReportsController.SetDirty();
			// Strategy must be set here, because it is used without a null check.
			Strategy.SubmitChanges();
			WindowsController.ReportEditor.Condition.ConditionInformationPanel.Release();
		}

		/// <summary>
		/// Закроет окно
		/// </summary>
		public void Close()
		{
			if (Strategy != null)
			{
				Strategy.Close();
			}

			WindowsController.ReportEditor.Condition.ConditionInformationPanel.Release();
		}

		/// <summary>
		/// The base ApplyAll does nothing, so unless a strategy overrides it, Apply only marks the
		/// report dirty and closes.
		/// </summary>
		public void Apply()
		{
			ContentController.ReportsController.SetDirty();
			Strategy.ApplyAll();
			Close();
		}
	}
}
