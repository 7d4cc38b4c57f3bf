/*
 * Maps 2D and 3D shader ids to shader path strings held in two static tables, and resolves an id
 * to its string through one GetShaderName overload per enum. The private constructor blocks
 * instances, so all access goes through static members.
 */
using System.Collections.Generic;

namespace DalvoVan {
	public class ShaderList {

		public enum kShader2D : int {
			kAlphaMask,
			kAlphaMaskAdditive,
			kSimpleAdditive,
		}
		public enum kShader3D : int {
			kAlphaMask,
			kAlphaMaskAdditive,
			kVertexColor,
			kSimpleAdditive,
		}

		private ShaderList() {
		}

		/// <summary>
		/// Both tables give their kSimpleAdditive entry the same shared path, so the 2D and 3D ids
		/// resolve to one shader.
		/// </summary>
		private static Dictionary<kShader2D, string> m_shaders2D = new Dictionary<kShader2D, string> {
			{ kShader2D.kAlphaMask, "DalvoVan/2D/Sprite-AlphaMask" },
			{ kShader2D.kAlphaMaskAdditive, "DalvoVan/2D/Sprite-AlphaMask-Additive" },
			{ kShader2D.kSimpleAdditive, "DalvoVan/Both/SimpleAdditive" },
		};

		public static Dictionary<kShader2D, string> Shaders2D {
			get {
				return m_shaders2D;
			}
		}

		public static string GetShaderName( kShader2D shaderId ) {
			string shaderName = string.Empty;
			// TryGetValue overwrites shaderName with null when the id is absent, for example an
			// int cast outside the enum, so the empty-string start value is never what comes back.
			Shaders2D.TryGetValue( shaderId, out shaderName );
			return shaderName;
		}

		private static Dictionary<kShader3D, string> m_shaders3D = new Dictionary<kShader3D, string> {
			{ kShader3D.kAlphaMask, "DalvoVan/3D/Unlit-AlphaMask" },
			{ kShader3D.kAlphaMaskAdditive, "DalvoVan/3D/Unlit-AlphaMask-Additive" },
			{ kShader3D.kVertexColor, "DalvoVan/3D/Unlit-VertexColor" },
			{ kShader3D.kSimpleAdditive, "DalvoVan/Both/SimpleAdditive" },
		};

		public static Dictionary<kShader3D, string> Shaders3D {
			get {
				return m_shaders3D;
			}
		}

		public static string GetShaderName( kShader3D shaderId ) {
			string shaderName = string.Empty;
			Shaders3D.TryGetValue( shaderId, out shaderName );
			return shaderName;
		}
	}
}
