using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.ServiceEntities;
using VcrUtilsLib.Helpers.Optimization;


namespace VcrApp.Code.Models
{
	/// <summary>
	/// Модель доступа к бд.
	/// </summary>
	public class ServiceModel
	{
		private PropertyInfo[] _propertyInfos;

		public ServiceModel()
		{
			_propertyInfos = typeof(ServiceContext).GetProperties();
		}


		/// <summary>
		/// Метод для редактирования.
		/// Необходимо передать в метод контекст.
		/// </summary>
		/// <returns>Код штата</returns>
		public string GetStateShortCodeByNameAsPartOfTransaction(ServiceContext context, string stateName)
		{
			var state = context.vcr_country_state.FirstOrDefault(x => x.state == stateName);

			if (state == null)
			{
				return "";
			}

			return state.shortcode;
		}


		/// <summary>
		/// Метод для редактирования.
		/// Необходимо передать в метод контекст.
		/// </summary>
		/// <returns>Название штата</returns>
		public string GetStateNameBuShortCodeAsPartOfTransaction(ServiceContext context, string shortCode)
		{
			var state = context.vcr_country_state.FirstOrDefault(x => x.shortcode == shortCode);

			if (state == null)
			{
				return "NOT SPECIFIED";
			}

			return state.state;
		}


		/// <summary>
		/// Загружает коллекцию возможных функциональных состояний машины (список изменяем в специальном поле в БД).
		/// </summary>
		/// <returns>Коллекцию значений</returns>
		public List<string> LoadFunctionalInspectionValues()
		{
			using (TransactionObject<ServiceContext> transaction = new TransactionObject<ServiceContext>(ServiceContext.Open()))
			{
				var items = GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "functional_inspection").Select(x => x.item_value ).ToList();
				items.Insert(0, "NOT SPECIFIED");
				return items;
			}
		}

		/// <summary>
		/// Метод для редактирования.
		/// Необходимо передать в метод контекст, и результат должен быть сохранен вне метода.
		/// Метод получает из бд список из 1 элемента, 
		/// содержащий значения типа like has_blah с master_id со значением id.
		/// Имя этого поля возвращается в строке.
		/// </summary>
		/// <param name="name">Имя отображаемого поля в Базе Данных</param>
		/// <param name="id">Id в Базе Данных</param>
		/// <param name="context">Открытый контекст</param>
		/// <returns></returns>
		public string GetLookUpValueAsPartOfTransaction(ServiceContext context, string lookUpName, long id)
		{
			string result = getLookUpName(context, lookUpName, id);
			return result;
		}

		/// <summary>
		/// Метод для редактирования.
		/// Необходимо передать в метод контекст, и результат должен быть сохранен вне метода.
		/// Метод получает из бд список из 1 элемента, 
		/// содержащий значения типа like has_blah с master_id со значением id.
		/// Имя этого поля возвращается в строке.
		/// </summary>
		/// <param name="name">Имя отображаемого поля в Базе Данных</param>
		/// <param name="id">Id в Базе Данных</param>
		private string getLookUpName(ServiceContext context, string name, long id)
		{
			ILookUp lup = findLookUp(context, name, id);
			if (lup != null)
			{
				return lup.lookup_name;
			}
			else
				return null;
		}

		/// <summary>
		/// Загружает прокси справочника. Либо ищет в кэше, либо грузит из бд.
		/// </summary>
		public ILookUp GetLookUpAsPartOfTransaction(ServiceContext context, string name, object id)
		{
			ILookUp lup = findLookUp(context, name, id);
			if (lup != null)
			{
				return LookUpsFactory.CreateProxy(lup.id, lup.lookup_name);
			}
			else
				return LookUpsFactory.Default(name);
		}

		/// <summary>
		/// Загружает справочник. Либо ищет в кэше, либо грузит из бд.
		/// </summary>
		private ILookUp findLookUp(ServiceContext context, string name, object id)
		{
			System.Data.Entity.Core.EntityKey searchKey = new System.Data.Entity.Core.EntityKey("ServiceContext." + name, "id", id);
			object find = null;
			((IObjectContextAdapter)context).ObjectContext.TryGetObjectByKey(searchKey, out find);
			return find as ILookUp;
		}


		/// <summary>
		/// Загружает массив справочников для динамически созданных ComboBox'ов. 
		/// Нажмите пкм -> вперед к определению, для списка имен полей.
		/// </summary>
		public ILookUp[] GetLookUpsCollectionAsPartOfTransaction(ServiceContext context, string name, long masterId)
		{
			return getLookUpsCollection(context, name, masterId);
		}


		/// <summary>
		/// Загружает массив справочников для динамически созданных ComboBox'ов. 
		/// Нажмите пкм -> вперед к определению, для списка имен полей.
		/// </summary>
		private ILookUp[] getLookUpsCollection(ServiceContext context, string name, long masterId)
		{
			try
			{
				var property = _propertyInfos.FirstOrDefault(x => x.Name == name);

				if (property == default(PropertyInfo))
					return new ILookUp[0];


				var list = new List<ILookUp>();
				
				var lookups = whereMasterId(context, name, "master_id", masterId).Cast<ILookUp>();

				list.AddRange(lookups);
				return list.ToArray();
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		/// <summary>
		/// Поиск в таблице vcr_attrs_items списка для combobox'а.
		/// </summary>
		/// <param name="list_id">Имя списка</param>
		/// <param name="caption">Значение для поиска</param>
		/// <returns></returns>
		public vcr__attrs_lists_items GetItemFromCatalogueByCaptionAsPartOfTransaction(ServiceContext context, string list_id, string caption)
		{
			var inIdPredicate = StringsHelper.AreEqualInLowCasePredicate <vcr__attrs_lists_items>(x => x.list_id, list_id).Compile();
			var items = context.Catalogue.Where(inIdPredicate);
			var byCaptionPredicate = StringsHelper.AreEqualInLowCasePredicate<vcr__attrs_lists_items>(y => y.item_caption, caption).Compile();
			var result = items.FirstOrDefault(byCaptionPredicate);
			return result;
		}


		/// <summary>
		/// /// Поиск в таблице vcr_attrs_items списка для combobox'а.
		/// </summary>
		/// <param name="list_id">Имя списка</param>
		/// <param name="value">Значение для поиска</param>
		/// <returns></returns>
		public vcr__attrs_lists_items GetItemFromCatalogByValueAsPartOfTransaction(ServiceContext context, string list_id, string value)
		{
			var inIdPredicate = StringsHelper.AreEqualInLowCasePredicate<vcr__attrs_lists_items>(x => x.list_id, list_id).Compile();
			var items = context.Catalogue.Where(inIdPredicate);
			var byValuePredicate = StringsHelper.AreEqualInLowCasePredicate<vcr__attrs_lists_items>(y => y.item_value, value).Compile();
			vcr__attrs_lists_items result = items.FirstOrDefault(byValuePredicate);
			return result;
		}

		/// <summary>
		/// Поиск в таблице vcr_attrs_items.
		/// </summary>
		/// <param name="list_id">Имя списка</param>
		/// <returns></returns>
		public vcr__attrs_lists_items[] GetItemsFromCatalogueAsPartOfTransaction(ServiceContext context, string list_id)
		{
			var inIdPredicate = StringsHelper.AreEqualInLowCasePredicate<vcr__attrs_lists_items>(x => x.list_id, list_id).Compile();
			var result = context.Catalogue.Where(inIdPredicate).ToArray();
			return result;
		}


		/// <summary>
		/// Получает запись из таблицы vcr_option по ids
		/// </summary>
		/// <param name="ids">Набор ids</param>
		public List<VehicleOption> GetOptionsByIds(int[] ids)
		{
			using (ServiceContext context = ServiceContext.Open())
			{
				List<VehicleOption> options = new List<VehicleOption>();
				for (int x = 0; x < ids.Length; x++)
				{
					long id = ids[x];
					vcr__main_options option = context.Options.Find(id);
					if (option != null)
					{
						options.Add(new VehicleOption
						{
							Value = option.id,
							Name = option.lookup_name
						});
					}
				}
				return options;
			}

		}


		/// <summary>
		/// Получает запись из таблицы vcr_maine_options по names
		/// </summary>
		/// <param name="name">Имя</param>
		public vcr__main_options[] GetMainOptionsByNames(string[] names)
		{
			try
			{
				vcr__main_options[] result = null;

				using (ServiceContext context = ServiceContext.Open())
				{
					result = context.Options.Where(x => names.Contains(x.lookup_name)).Include("master").ToArray();
				};

				return result;
			}
			catch (Exception ex)
			{
				throw;
			}			
		}

		/// <summary>
		/// Получает запись из таблицы vcr_maine_options как массив объектов
		/// </summary>
		public vcr__main_options[] GetMainOptions()
		{
			try
			{
				vcr__main_options[] result = null;

				using (ServiceContext context = ServiceContext.Open())
				{
					result = context.Options.Include("master").ToArray();
				};

				return result;
			}
			catch (Exception ex)
			{
				throw;
			}			
		}

		/// <summary>
		/// Получает текст заключения как массив objekt
		/// </summary>
		public vcr__attrs_lists_items[] GetDisclosure()
		{
			try
			{
				vcr__attrs_lists_items[] result = null;

				using (ServiceContext context = ServiceContext.Open())
				{
					result = GetItemsFromCatalogueAsPartOfTransaction(context, "disclosure_code");
				}

				return result;
			}
			catch (Exception ex)
			{
				throw;
			}
		}


		/// <summary>
		/// Получает первое значение в справочнике с указанным значением (value).
		/// На вход требуется контекст.
		/// </summary>
		/// <typeparam name="T">LOOKUP Справочник для обработки</typeparam>
		/// <param name="context">Текущий контекст</param>
		/// <param name="value">Значение для поиска</param>
		/// <returns></returns>
		public long FirstOrDefaultAsPartOfTransaction<T>(ServiceContext context, string value) where T : class, ILookUp
		{
			value = value.ToUpper();
			var result = context.Set<T>().FirstOrDefault(x => x.lookup_name == value);
			if (result == default(T))
			{
				return 0;
			}

			return result.id;
		}

		/// <summary>
		/// Захват контекста
		/// </summary>
		/// <param name="action">Метод</param>
		public void VoidWithServiceContext(Action<ServiceContext> action)
		{
			using (ServiceContext context = ServiceContext.Open())
				action(context);
		}

		/// <summary>
		/// Захват контекста
		/// </summary>
		/// <typeparam name="T">Тип параметра</typeparam>
		/// <param name="func">Метод</param>
		public T FuncWithServiceContext<T>(Func<ServiceContext, T> func)
		{
			using (ServiceContext context = ServiceContext.Open())
				return func(context);
		}

		/// <summary>
		/// Метод для динамического where в случае с справочниками.
		/// </summary>
		/// <param name="name">Имя отображаемого поля в Базе Данных</param>
		/// <param name="key">Имя поля в Базе Данных</param>
		/// <param name="value">Значение для условия where</param>
		/// <param name="context">Открытый контекст</param>
		/// <returns>Коллекцию значений удовлетворяющих условию</returns>
		private IEnumerable whereMasterId(ServiceContext context, string name, string key, long value)
		{
			var prop = _propertyInfos.Where(x => x.Name == name).FirstOrDefault();
			Type type = prop.PropertyType;
			object some = prop.GetValue(context, null);
			Type t = type.GetGenericArguments()[0];
			var genericMethod = typeof(Enumerable).GetMethods().Single(m => m.Name == "Cast" && m.IsStatic && m.GetParameters().Length == 1);
			var sp4 = genericMethod.MakeGenericMethod(new Type[] { t });
			var resilt = sp4.Invoke(null, new object[] { some });
			var sp = this.GetType().GetMethod("customWhere");
			var sp2 = sp.MakeGenericMethod(new Type[] { t });
			var result = (IEnumerable)sp2.Invoke(this, new object[] { resilt, value });
			return result;
		}

		/// <summary>
		/// Метод для динамического where в случае с справочниками.
		/// </summary>
		/// <param name="dbset">Коллекция справочника</param>
		/// <param name="value">Значение для условия where</param>
		/// <returns>Коллекцию значений удовлетворяющих условию</returns>
		public ILookUp[] customWhere<T>(DbSet<T> dbset, long value) where T : class, ILookUp
		{
			Func<ILookUp, LookUpProxy> selectron = LookUpProxy.GetProxyPredicate().Compile();
			ILookUp[] bufer = dbset.Where(x => x.master_id == value).Select(selectron).Cast<ILookUp>().ToArray();
			return bufer;
		}

		public ILookUp[] customWhereContainsIds<T>(DbSet<T> dbset, long[] values) where T : class, ILookUp
		{
			Func<ILookUp, LookUpProxy> selectron = LookUpProxy.GetProxyPredicate().Compile();
			ILookUp[] bufer = dbset.Where(x => values.Contains(x.id)).Select(selectron).Cast<ILookUp>().ToArray();
			return bufer;
		}

		/// <summary>
		/// Метод для редактирования.
		/// Необходимо передать в метод контекст, и результат должен быть сохранен вне метода.
		/// Метод возвращает набор объектов для справочников попавших в условие.
		/// </summary>
		/// <param name="name">Имя отображаемого поля в Базе Данных</param>
		/// <param name="values">Параметры условия where</param>
		/// <returns></returns>
		public ILookUp[] WhereContainsIdAsPartOfTransaction(ServiceContext context, string name, long[] values)
		{
			var prop = _propertyInfos.Where(x => x.Name == name).FirstOrDefault();
			Type type = prop.PropertyType;
			object some = prop.GetValue(context, null);
			Type t = type.GetGenericArguments()[0];
			var genericMethod = typeof(Enumerable).GetMethods().Single(m => m.Name == "Cast" && m.IsStatic && m.GetParameters().Length == 1);
			var sp4 = genericMethod.MakeGenericMethod(new Type[] { t });
			var resilt = sp4.Invoke(null, new object[] { some });
			var sp = this.GetType().GetMethod("customWhereContainsIds");
			var sp2 = sp.MakeGenericMethod(new Type[] { t });
			var result = (ILookUp[])sp2.Invoke(this, new object[] { resilt, values });
			return result;
		}

		/// <summary>
		/// Получаем hash
		/// </summary>
		public static string GetHash()
		{
			string result = string.Empty;
			using (ServiceContext context = ServiceContext.Open())
			{
				summary inspectset = context.Summary.FirstOrDefault();
				result = inspectset.Hash;
				((IObjectContextAdapter)context).ObjectContext.Connection.Close();
			}
			return result;
		}
	}
}
