/*
 * An exception type whose three constructors pass their arguments on to the matching Exception
 * constructors.
 */
using System;

public class NoProxyAvailableException : Exception
{
	public NoProxyAvailableException()
	{
		
	}

	public NoProxyAvailableException( string message ): base( message )
	{
	}

	public NoProxyAvailableException( string message, Exception inner ): base( message, inner )
	{
	}
}
