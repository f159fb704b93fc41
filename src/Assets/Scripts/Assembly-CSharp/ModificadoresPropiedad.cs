/*
 * Shows moral and energia bonuses as "+N" labels and hides each container when its value is zero
 * or negative; Start hides both until real totals arrive.
 */
using UnityEngine;

public class ModificadoresPropiedad : MonoBehaviour
{
	public GameObject ContenedorMoral;

	public GameObject ContenedorEnergia;

	public UILabel ValorMoral;

	public UILabel ValorEnergia;

	private void Start()
	{
		Actualizar(0, 0);
	}

	public void Actualizar(int moral, int energia)
	{
		if (moral > 0)
		{
			NGUITools.SetActive(ContenedorMoral, true);
			ValorMoral.text = "+" + moral;
		}
		else
		{
			NGUITools.SetActive(ContenedorMoral, false);
		}
		if (energia > 0)
		{
			NGUITools.SetActive(ContenedorEnergia, true);
			ValorEnergia.text = "+" + energia;
		}
		else
		{
			NGUITools.SetActive(ContenedorEnergia, false);
		}
	}
}
