/*
 * Builds one block's grid of container slots: ContBlock fills a row list with ContRow objects, and
 * each row holds one zero per column.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ContRow {
		public int numCols;
		public UnityScript.Lang.Array cols;
		public ContRow(int n) {
		// For example, n = 2 gives 4 columns and n = 5 or 9 gives 7; for n above 9 numCols stays
		// 0, so cols is empty.
		if (n<3)
			numCols = 4;
		else if (n<9)
			numCols = 7;
		else if (n==9)
			numCols = 7;

		cols = new UnityScript.Lang.Array();
		for (int i = 0; i < numCols; i++){
			cols.Add(0);
		}	//end for
		}	//end constructor
}	//end class Controw
[System.Serializable]
public class ContBlock {
		public int numRows;
		public UnityScript.Lang.Array rows;
		public ContBlock(int n) {
		if (n == 9)
			numRows = 10;
		else
			numRows = 22;
		
		rows = new UnityScript.Lang.Array();

		for (var i = 0; i < numRows; i++){
			ContRow newRow = new ContRow(n);
			rows.Add(newRow);
		}	//end for
		}	//end constructor
}	//end class ContBlock
