/*
 * Shop state whose entry runs only the base state setup.
 */
using UnityEngine;

    public class GUITiendaPotenciadores :GUIEstadoBase
    {
        public override void BeginState()
        {
            base.BeginState();
        }
    }
