/*
 * Empty MonoBehaviour; attaching it adds no fields or behaviour.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ContainerData : MonoBehaviour
{
}
