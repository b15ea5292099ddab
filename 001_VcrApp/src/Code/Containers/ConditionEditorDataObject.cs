/*
 * Abstract base for condition editor data: a report section id, a state description and an untyped
 * sender. It has no behaviour of its own, so any logic lives in subclasses.
 */
namespace VcrApp.Code.Containers
{
	public abstract class ConditionEditorDataObject
	{
	    /// <summary>
	    /// Id раздела отчета
	    /// </summary>
	    public string Section { get; set; }

	    /// <summary>
	    /// Необходимо для описания состояния
	    /// </summary>
	    public string Description { get; set; }

	    /// <summary>
	    /// Нужно для дифференциации, когда обновить необходимо элемент по раскладке или 
	    /// по пути к значению в отчете
	    /// </summary>
	    public object Sender { get; set; }
    }
}
