/*
 * Contract for objects with an identifier, a name, and random id assignment.
 */
using System;

public interface ID
{
	String ID { get; }

	String GetName { get; }

	void RandomId(String type, Boolean mandatory);
}
