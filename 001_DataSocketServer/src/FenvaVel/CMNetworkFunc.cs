/*
 * Holds a request descriptor whose parameter flag follows from whether parameter names were given,
 * plus a list of result-code names.
 */
using UnityEngine;

namespace FenvaVel
{
	//--------------------------
	// 網路結構　可自定義
	// 用於RequestHandler中
	//--------------------------
	public struct CMNetworkFunc
	{
		public bool bHidePage;
		public bool bUseParams;
		public string URLName;
		public string FuncName;
		public string[] ParamNames;

		public CMNetworkFunc( bool bHide, string urlName, string funcName, string[] param_names = null)
		{
			bHidePage = bHide;
			URLName = urlName;
			FuncName = funcName;
			ParamNames = param_names;
			
			// Only a null names array turns parameters off; an empty array still sets bUseParams
			// to true.
			bUseParams = !(ParamNames == null);
		}

	}

	public class ObraRoDefine{
		/// <summary>
		/// Looked up by casting a result enum to int, so entry order must match the enum's values.
		/// </summary>
		public static System.Collections.Generic.List<string> ObraRo_RESULT_NAME = new System.Collections.Generic.List<string>(new string[] {
			"0",
			"E001",
			"E002",
			"E003",
			"E004",
			"E005",
			"E006",
			"E007",
			"E008",
			"E009",
			"E010",
			"E011",
			"E012",
			"E013",
			"E014",
			"E015",
			"E016",
			"E017",
		});
	}
}
