/*
 * Defines a contract for objects that return a list of their strings.
 */
using System.Collections.Generic;

public interface Localizable
{
	List<string> GetStrings();
}
