/*
 * Holds one integer that is set in the inspector and read by other components.
 */
using UnityEngine;

public class Object_Int : MonoBehaviour 
{
	[SerializeField]
	public int m_Value;

	void Start()
	{

	}

	void Update()
	{

	}
}
