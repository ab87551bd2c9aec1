/*
 * Marks a method for the debug menu console and stores the function name passed in.
 */
using System;

namespace DALVERO.Core.UI
{
	[AttributeUsage(System.AttributeTargets.Method)]
	public class DebugMenu_ConsoleFunction : Attribute
	{
	    public readonly string FunctionName;
		
	    public DebugMenu_ConsoleFunction(string funcName_)
	    {
	        FunctionName = funcName_;
	    }
	}
}
