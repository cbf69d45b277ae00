/*
 * Saves and restores a game in progress as one JSON string in saved data. SaveGame gathers the
 * score, record flag, skin, continue flag, field size and packed block grid, then sets the
 * availability flag. LoadGame reads these values back into GUIController and WorldManager, then
 * rebuilds the grid. The grid is packed as text with ';' between rows and ',' between cells.
 */
using UnityEngine;
using Tetris;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Tetris
{
public class SaveGameProcess : MonoSingleton<SaveGameProcess> {

	Dictionary<string, object> _savingData;
	WorldManager.Block[ , ] _blocks;

	public SaveGameProcess(){}

    public void SaveGame( WorldManager.Block[ , ] blocks )
	{
        // _blocks must be set before PackingField runs, because the packer reads cells from it.
        _blocks = blocks;
		_savingData = new Dictionary<string, object>();
		_savingData.Add( "Scores", GUIController.Instance.Score );
		_savingData.Add( "Record", GUIController.Instance.IsRecord );
		_savingData.Add( "SkinName", WorldManager.Instance.SkinName );
		_savingData.Add( "SkinNumber", WorldManager.Instance.SkinNumber );
		_savingData.Add( "Continue", WorldManager.Instance._continueGame );
		_savingData.Add( "Rows", WorldManager.Instance.FieldRows );
		_savingData.Add( "Collumns", WorldManager.Instance.FieldColumns );
		_savingData.Add( "Field", PackingField() );

                SavingData.SetData("SaveLastGame", MiniJSON.Json.Serialize( _savingData ) );
                SavingData.SetData("SaveIsAvailable", 1);
    }

	public void LoadGame()
	{ 
        // Each value goes through ToString and is then parsed, so it does not matter which numeric
        // or boolean type the JSON reader returns.
        _savingData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(SavingData.GetStringData("SaveLastGame"));
        GUIController.Instance.Score = int.Parse(_savingData["Scores"].ToString() );
		GUIController.Instance.UpdateScore();
        GUIController.Instance.IsRecord = bool.Parse(_savingData["Record"].ToString());
		WorldManager.Instance.SkinName = _savingData["SkinName"].ToString() ;
		WorldManager.Instance.SkinNumber = int.Parse( _savingData["SkinNumber"].ToString() );
		WorldManager.Instance._continueGame = bool.Parse( _savingData["Continue"].ToString() );
		// Rows and columns are restored before LoadField, because they size the unpacked grid.
		WorldManager.Instance.FieldRows = int.Parse( _savingData["Rows"].ToString() );
		WorldManager.Instance.FieldColumns = int.Parse( _savingData["Collumns"].ToString() );
		WorldManager.Instance.LoadField( UnackingField( _savingData[ "Field" ].ToString(), WorldManager.Instance.FieldRows, WorldManager.Instance.FieldColumns ) );	
	}

    /// <summary>
    /// Only clears the availability flag. The saved JSON string stays in place.
    /// </summary>
    public void WipeSaveData()
    {
        SavingData.SetData("SaveIsAvailable", 0);
    }

	/// <summary>
	/// Example: a 2 by 3 grid holding 0 1 0 and 2 0 0 packs to "0,1,0;2,0,0". Separators go only
	/// between items, so there is no trailing comma or semicolon.
	/// </summary>
	string PackingField()
	{
		string _gameData = string.Empty;
		int _rows = WorldManager.Instance.FieldRows;
		int _columns = WorldManager.Instance.FieldColumns;
		for( int i = 0; i < _rows; i++ ) {
			for( int j = 0; j < _columns; j++ ) {
				_gameData +=string.Format( "{0}", _blocks[ i, j ]._value );
				if( j < _columns - 1 )
					_gameData += ",";
			}
			if( i < _rows - 1 )
				_gameData += ";";
		}
		return _gameData;
	}

	/// <summary>
	/// Reverses PackingField: row i is the i-th ';' piece, and cell j is its j-th ',' value parsed
	/// as an int.
	/// </summary>
	int[,] UnackingField(string data, int row, int collumn)
    {
		int[ , ] _data = new int[ row, collumn ];
		string[] _splitedByRows = data.Split( ';' );
		for( int i = 0; i < _splitedByRows.Length; i++ ) {
			string[] _splitedByCollumns = _splitedByRows[ i ].Split( ',' );
			for( int j = 0; j < _splitedByCollumns.Length; j++ ) {
				_data[ i, j ] = int.Parse( _splitedByCollumns[ j ] );		
			}
		}
        return _data;
    }
}
}
