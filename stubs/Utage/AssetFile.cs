// Stand-in for Utage's asset file layer (AssetFile, AssetFileBase, AssetFileSetting,
// AssetFileManager, AssetFileManagerSettings, StringGrid, StringGridRow, FilePathUtil): the base
// the game's own asset files (Adx2AssetFile, StoryAssetFile) derive from, and the hook through
// which they are registered. The stand-in engine loads no files itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Utage
{
	public interface AssetFile
	{
		AssetFileLoadFlags LoadFlags { get; }
		UnityEngine.Object UnityObject { get; }
	}

	public abstract class AssetFileBase : AssetFile
	{
		protected AssetFileBase(string filePath, AssetFileSetting setting, StringGridRow rowData)
		{
			FileName = filePath;
			Setting = setting;
		}

		public AssetFileSetting Setting { get; private set; }

		/// <summary>The file's path as the scenario names it.</summary>
		public string FileName { get; private set; }

		public AssetFileType FileType { get { return Setting.FileType; } }

		public AssetFileLoadFlags LoadFlags { get; protected set; }

		public bool IsLoadEndOriginal { get; protected set; }

		public Texture2D Texture { get; protected set; }

		public Sprite Sprite { get; protected set; }

		public UnityEngine.Object UnityObject { get; protected set; }

		public Dictionary<string, AssetFile> SubFiles { get; protected set; }

		public abstract IEnumerator CoLoadAsync(float timeOutDownload);

		public abstract void Unload();

		public virtual Sprite GetSprite(GraphicInfo graphic, float pixelsToUnits)
		{
			return Sprite;
		}
	}

	public class AssetFileSetting
	{
		public AssetFileSetting(AssetFileType fileType)
		{
			FileType = fileType;
		}

		public AssetFileType FileType { get; private set; }
	}

	public class AssetFileManagerSettings
	{
		/// <summary>The setting for a path, by its extension.</summary>
		public AssetFileSetting FindSettingFromPath(string path)
		{
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				case ".png": case ".jpg": return new AssetFileSetting(AssetFileType.Texture);
				case ".wav": case ".ogg": case ".mp3": return new AssetFileSetting(AssetFileType.Sound);
				case ".prefab": return new AssetFileSetting(AssetFileType.UnityObject);
				case ".csv": case ".tsv": return new AssetFileSetting(AssetFileType.Csv);
				case ".txt": return new AssetFileSetting(AssetFileType.Text);
				default: return new AssetFileSetting(AssetFileType.Bytes);
			}
		}
	}

	public class CustomLoadManager
	{
		public delegate void FindAssetDelegate(string filePath, AssetFileManagerSettings settings, StringGridRow rowData, ref AssetFile asset);

		public event FindAssetDelegate OnFindAsset;
	}

	public static class AssetFileManager
	{
		private static readonly CustomLoadManager s_CustomLoadManager = new CustomLoadManager();

		public static CustomLoadManager GetCustomLoadManager()
		{
			return s_CustomLoadManager;
		}
	}

	/// <summary>A sheet of the scenario's settings: named columns, rows of strings.</summary>
	public class StringGrid
	{
		public StringGrid(params string[] columnNames)
		{
			ColumnNames = new List<string>(columnNames);
		}

		public List<string> ColumnNames { get; private set; }
	}

	public class StringGridRow
	{
		private readonly StringGrid m_Grid;
		private readonly string[] m_Strings;

		public StringGridRow(StringGrid grid, params string[] strings)
		{
			m_Grid = grid;
			m_Strings = strings;
		}

		/// <summary>The cell of the column parsed as T, or defaultVal when the column or its text is missing.</summary>
		public T ParseCellOptional<T>(string columnName, T defaultVal)
		{
			int index = m_Grid.ColumnNames.IndexOf(columnName);
			if (index < 0 || index >= m_Strings.Length || string.IsNullOrEmpty(m_Strings[index])) return defaultVal;
			return (T)Convert.ChangeType(m_Strings[index], typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public static class FilePathUtil
	{
		public static string GetFileNameWithoutExtension(string path)
		{
			return Path.GetFileNameWithoutExtension(path);
		}
	}
}
