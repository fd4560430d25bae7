/*
 * Interface for an object that hands out its list of car controllers.
 */
using System.Collections.Generic;

public interface IControllersHolder
{
	List<CarController> Controllers();
}
