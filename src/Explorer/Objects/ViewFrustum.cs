/*
 * Draws a camera-style view volume as line segments attached to a parent object, shaped either as
 * a rectangular pyramid or as an elliptical cone. Every geometry setter and Parse lead to
 * CreateMesh, which rebuilds the whole vertex array from the stored angles, offsets and local axes
 * and passes it to a LineMesh. Colour and an alpha modifier are held in transition controllers
 * that Update advances each frame. After each camera update, PostCameraUpdate fades an alpha kept
 * per camera toward the colour's alpha or toward zero, depending on camera settings and parent
 * state, and then recolours all vertices.
 */
using UnityEngine;
using EcmaScript;

using Explorer.Camera;
using Common.Xml;
using Common.Math;
using Explorer.Server;

namespace Explorer.Objects
{
	public class ViewFrustum : Component
	{
		private float _fieldOfView = 60;
		private float _aspectRatio = 1.0f;
		private bool _isEllipsoidal = false;
		private float _startOffset = 0;
		private float _sizeOffset = 0;
		/// <summary>
		/// The defaults give a 60 degree field, a square cross-section and 100 units of depth. With
		/// startOffset and sizeOffset at 0, the near cross-section sits at the radix with zero
		/// size, so the shape starts from a point.
		/// </summary>
		private float _length = 100;
		
		private Common.Animation.TransitionController<Color> _colorControl;
		private Common.Animation.TransitionController<float> _alphaModifierControl;

		/// <summary>
		/// Writing these public fields directly does not rebuild the mesh; only the Vector3d
		/// properties below and Parse call CreateMesh after changing them.
		/// </summary>
		public Vector3 localRadixOffset = Vector3.zero;
		public Vector3 localForwardVector = Vector3.forward;
		public Vector3 localUpVector = Vector3.up;
		
		/// <summary>
		/// Current fade alpha, kept separately for each camera passed to PostCameraUpdate. It
		/// starts at 0, so a frustum fades in the first time it is shown.
		/// </summary>
		private Explorer.Camera.DependentState<float> alpha;
		
		private LineMesh lineMesh;
		
		[ExposedMember]
		public float fadeSpeed = 10.0f;
		
		/// <summary>
		/// No vertices are built here, so the LineMesh stays empty until a property setter or Parse
		/// calls CreateMesh. The mesh belongs to the parent and is named from the parent's id.
		/// </summary>
		public ViewFrustum(SystemObject parent, string id) : base (parent, id)
		{
			_colorControl = new Common.Animation.TransitionController<Color>(new Color(1,1,1,0.4f), Common.Animation.TransitionFunctions.TransitionColor);
			_alphaModifierControl = new Common.Animation.TransitionController<float>(1, Common.Animation.TransitionFunctions.TransitionFloat);
			alpha = new Explorer.Camera.DependentState<float>(0);
			
			lineMesh = new LineMesh(parent, parent.id+" viewFrustum");
			lineMesh.useNearCamera = true;
			lineMesh.inheritObjectOrientation = true;
		}
		
		public override string TypeName()
		{
			return "ViewFrustum";
		}
		
		[ExposedMember]
		public bool isEllipsoidal
		{
			get { return _isEllipsoidal; }
			// Every geometry setter rebuilds the whole mesh, so setting several properties in a
			// row rebuilds once per assignment.
			set
			{ 
				_isEllipsoidal = value;
				CreateMesh();
			}
		}
        
		[ExposedMember]
		public float fieldOfView
		{
			get { return _fieldOfView; }
			set
			{ 
				_fieldOfView = value;
				CreateMesh();
			}
		}
        
		[ExposedMember]
		public float aspectRatio
		{
			get { return _aspectRatio; }
			set
			{ 
				_aspectRatio = value;
				CreateMesh();
			}
		}
		
		[ExposedMember]
		public float startOffset
		{
			get { return _startOffset; }
			set
			{ 
				_startOffset = value;
				CreateMesh();
			}
		}
        
		[ExposedMember]
		public float sizeOffset
		{
			get { return _sizeOffset; }
			set
			{ 
				_sizeOffset = value;
				CreateMesh();
			}
		}
        
		[ExposedMember]
		public float length
		{
			get { return _length; }
			set
			{ 
				_length = value;
				CreateMesh();
			}
		}
        
		[ExposedMember]
		public Vector3d radixOffset
		{
			// Converts between the double-precision vector exposed to scripts and the float field,
			// so incoming values lose any precision beyond float.
			get { return(Vector3d)localRadixOffset; }
            set
			{
            	localRadixOffset = (Vector3)value;
            	CreateMesh();
            }
		}

		[ExposedMember]
		public Vector3d forwardVector
		{
			get { return(Vector3d)localForwardVector; }
            set
			{
            	localForwardVector = (Vector3)value;
            	CreateMesh();
            }
		}

		[ExposedMember]
		public Vector3d upVector
		{
			get { return(Vector3d)localUpVector; }
            set
			{
            	localUpVector = (Vector3)value;
            	CreateMesh();
            }
		}
		
		[ExposedMember]
		public Color color
		{
			// Reads go through the transition controller, so the returned value comes from the
			// controller rather than straight from the last assignment.
			get { return _colorControl.GetValue(); }
			set { _colorControl.Set(value); }
		}
		
		[ExposedMember]
		public Common.Animation.TransitionController<Color> colorControl
		{
			get { return _colorControl; }
		}
		
		[ExposedMember]
		public float alphaModifier
		{
			get { return _alphaModifierControl.GetValue(); }
			set { _alphaModifierControl.Set(value); }
		}
		
		[ExposedMember]
		public Common.Animation.TransitionController<float> alphaModifierControl
		{
			get { return _alphaModifierControl; }
		}
		
		/// <summary>
		/// Rebuilds all vertices in the parent's local space. Both branches lay out the array so
		/// that each consecutive pair of entries holds the two ends of one edge.
		/// </summary>
		private void CreateMesh()
		{
			// radix point in local coordinates
			Vector3 radix = new Vector3(0,0,0);

			// cartesian coordinates of a local system (radix, forward, up)
        	Vector3 f = localForwardVector; // line of sight from eye point
        	Vector3 u = localUpVector; // pseudo up vector of head
        	// If up is parallel to forward, the cross product is zero and Unity's normalized
        	// returns a zero vector, which collapses every width onto the forward line.
        	Vector3 r = Vector3.Cross(u,f).normalized; // pseudo right vector of head

			Vector3[] vertices = null;

			// apply (local) radixOffset
			radix += r*localRadixOffset.x + u*localRadixOffset.y + f*localRadixOffset.z;

			// make up vector orthogonal to the line of sight
        	u = Vector3.Cross(f,r).normalized;

			// near and far points in local coordinates
			Vector3 nearPoint = radix + f*startOffset;
			// Example: radix at the origin, forward (0,0,1), startOffset 0 and length 100 give a
			// near point at the origin and a far point at (0,0,100).
			Vector3 farPoint = radix + f*(length + startOffset);

			if (isEllipsoidal) // ellipsoidal vision field
			{
				int elSegments = 60;
				int i = 0;
				// The four side lines take 8 entries. Each ellipse then takes 1 + 2*59 + 1 = 120
				// entries, so 60 segments give 8 + 240 = 248.
				vertices = new Vector3[8 + 4*elSegments];

				Vector3 nearElPoint, farElPoint;

				// Half-size comes from sizeOffset, not from startOffset. With fieldOfView 60, tan
				// 30° is about 0.577, so sizeOffset 0 gives a near half-height of 0 and length 100
				// gives a far half-height of about 57.7; aspectRatio times that is the half-width.
				float nearHalfH = sizeOffset*Mathf.Tan((fieldOfView*0.5f)*Mathf.Deg2Rad); // nearVertical radius
				float nearHalfW = nearHalfH*aspectRatio; // nearHorizontal radius
				float farHalfH = (length + sizeOffset)*Mathf.Tan((fieldOfView*0.5f)*Mathf.Deg2Rad); // farVertical radius
				float farHalfW = farHalfH*aspectRatio; // farHorizontal radius

				nearElPoint = nearPoint + r*nearHalfW; 	// правая точка
				farElPoint = farPoint + r*farHalfW; 	// правая точка
				vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
				vertices[i+1] = new Vector3(farElPoint.x, farElPoint.y, farElPoint.z);
				i += 2;
				nearElPoint = nearPoint - r*nearHalfW; 	// левая точка
				farElPoint = farPoint - r*farHalfW; 		// левая точка
				vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
				vertices[i+1] = new Vector3(farElPoint.x, farElPoint.y, farElPoint.z);
				i += 2;
				nearElPoint = nearPoint + u*nearHalfH;	// верхняя точка
				farElPoint = farPoint + u*farHalfH; // верхняя точка
				vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
				vertices[i+1] = new Vector3(farElPoint.x, farElPoint.y, farElPoint.z);
				i += 2;
				nearElPoint = nearPoint - u*nearHalfH;	// нижняя точка
				farElPoint = farPoint - u*farHalfH; // нижняя точка
				vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
				vertices[i+1] = new Vector3(farElPoint.x, farElPoint.y, farElPoint.z);
				i += 2;

				// вычисляем точки для обеих окружностей
				for(int n = 0; n < 2; n++)
				{
					// вычисляем центр окружности
					Vector3 P0 = (n > 0) ? farPoint : nearPoint;

					// вертикальная полуось
					float halfH = (n > 0) ? farHalfH : nearHalfH;

					// горизонтальная полуось
					float halfW = (n > 0) ? farHalfW : nearHalfW;
					
					// углы
					float a, angle1 = 0;

					// угловой шаг
					float astep = (2*Mathf.PI)/elSegments;

					a = astep*angle1;
					nearElPoint = P0 + r*halfW*Mathf.Cos(a) + u*halfH*Mathf.Sin(a);
					vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
					i++;
					
					// Inner points are written twice, so each one closes one segment and opens the
					// next; the final point repeats angle 0 to close the ellipse.
					for(angle1 = 1; angle1 < elSegments; angle1++)
					{
						// вычисляем точку на окружности
						a = astep*angle1;
						nearElPoint = P0 + r*halfW*Mathf.Cos(a) + u*halfH*Mathf.Sin(a);
						vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
						i++;
						vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
						i++;
					}

					// вычисляем точку на окружности
					angle1 = 0;
					a = astep*angle1;
					nearElPoint = P0 + r*halfW*Mathf.Cos(a) + u*halfH*Mathf.Sin(a);
					vertices[i] = new Vector3(nearElPoint.x, nearElPoint.y, nearElPoint.z);
					i++;
				}
			}
			else // rectangular visibility field
			{
				// The 4 corner lines take 8 entries and each rectangular outline takes 8 more,
				// giving 24.
				vertices = new Vector3[8*3];
				
				int i = 0;
				
				float nearHalfH = sizeOffset*Mathf.Tan((fieldOfView*0.5f)*Mathf.Deg2Rad); // nearVertical radius
				float nearHalfW = nearHalfH*aspectRatio; // nearHorizontal radius
				float farHalfH = (length + sizeOffset)*Mathf.Tan((fieldOfView*0.5f)*Mathf.Deg2Rad); // farVertical radius
				float farHalfW = farHalfH*aspectRatio; // farHorizontal radius

				Vector3 nearP,farP;

				// m picks the left or right side and n the bottom or top, so the loops visit all
				// four corners.
				for(int m = -1; m <= 1; m+=2)
				{
					for(int n = -1; n <= 1; n+=2)
					{
						nearP = nearPoint + m*r*nearHalfW + n*u*nearHalfH;
						farP = farPoint + m*r*farHalfW + n*u*farHalfH;
						vertices[i] = new Vector3(nearP.x, nearP.y, nearP.z);
						i++;
						vertices[i] = new Vector3(farP.x, farP.y, farP.z);
						i++;
					}
				}
				
				for(int n = 0; n < 2; n++)
				{
					Vector3 curPoint = (n == 0) ? nearPoint : farPoint;
					float curHalfH = (n == 0) ? nearHalfH : farHalfH;
					float curHalfW = (n == 0) ? nearHalfW : farHalfW;
					
					farP = curPoint + r*curHalfW + u*curHalfH;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					farP = curPoint + r*curHalfW - u*curHalfH;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					
					// Each corner is repeated so it ends one outline edge and starts the next,
					// going round top-right, bottom-right, bottom-left, top-left and back to
					// top-right.
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					farP = curPoint - r*curHalfW - u*curHalfH;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					farP = curPoint - r*curHalfW + u*curHalfH;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
					farP = curPoint + r*curHalfW + u*curHalfH;
					vertices[i] = new Vector3(farP.x, farP.y, farP.z);
					i++;
				}
			}
			
			// Every vertex starts with the current colour; PostCameraUpdate later replaces these
			// colours with the faded one.
			Color[] colors = new Color[vertices.Length];
			for(int i = 0; i < vertices.Length; i++)
			{
				colors[i] = color;
			}
			
			lineMesh.SetVertices(ref vertices, ref colors);
		}
		
		public static new ViewFrustum Parse (XmlElement rootElem, SystemObject parentSystemObject)
		{
			string id = XmlParser.ParseStringAttribute("id", rootElem, string.Empty);
			// Returns null when there is no parent or the id attribute is missing or empty.
			if (parentSystemObject != null && id != string.Empty)
			{
				ViewFrustum result = new ViewFrustum(parentSystemObject, id);
				result.Parse(rootElem);
            	
				return result;
			}
			return null;
		}
		
		public override void Parse (XmlElement rootElem)
		{
			if (rootElem != null)
			{
				// isCircular is read first and isEllipsoidal second, so when both are present
				// isEllipsoidal wins. A missing attribute keeps the current value.
				isEllipsoidal = XmlParser.ParseBoolAttribute("isCircular", rootElem, isEllipsoidal);
				isEllipsoidal = XmlParser.ParseBoolAttribute("isEllipsoidal", rootElem, isEllipsoidal);
				fieldOfView = XmlParser.ParseFloatAttribute("fieldOfView", rootElem, fieldOfView);
				aspectRatio = XmlParser.ParseFloatAttribute("aspectRatio", rootElem, aspectRatio);
				startOffset = XmlParser.ParseFloatAttribute("startOffset", rootElem, startOffset);
				sizeOffset = XmlParser.ParseFloatAttribute("sizeOffset", rootElem, sizeOffset);
				length = XmlParser.ParseFloatAttribute("length", rootElem, length);

				// These assign fields directly and skip CreateMesh, which is why the explicit
				// rebuild below is needed. Both the local and the short names are accepted, and
				// the short name is read last, so it wins.
				localRadixOffset = XmlParser.ParseVector3Attribute("localRadixOffset", rootElem, localRadixOffset);
				localRadixOffset = XmlParser.ParseVector3Attribute("radixOffset", rootElem, localRadixOffset);
				localForwardVector = XmlParser.ParseVector3Attribute("localForwardVector", rootElem, localForwardVector);
				localForwardVector = XmlParser.ParseVector3Attribute("forwardVector", rootElem, localForwardVector);
				localUpVector = XmlParser.ParseVector3Attribute("localUpVector", rootElem, localUpVector);
				localUpVector = XmlParser.ParseVector3Attribute("upVector", rootElem, localUpVector);
				
				color = XmlParser.ParseColorAttribute("color", rootElem, color);
				fadeSpeed = XmlParser.ParseFloatAttribute("fadeSpeed", rootElem, fadeSpeed);
				
				CreateMesh();
				
				base.Parse(rootElem);
			}
		}
		
		public override void Update()
		{
			_colorControl.Update();
			_alphaModifierControl.Update();
		}
		
		public override void PostCameraUpdate(Explorer.Camera.Camera explorerCamera)
		{
			float deltaTime = Common.Time.DeltaTimeManager.dt;
			bool showFrustum = explorerCamera.settings.doShowViewFrustums;
			// The frustum is hidden when the camera setting is off, the parent's animation is
			// inactive, the parent is suppressed for this camera, or this component is not
			// rendering or not active.
			if(!parent.animationIsActive || parent.isSuppressed[explorerCamera] || !doRender || !isActive)
				showFrustum = false;

			Color targetColor = color;
			// The lerp starts from this camera's stored alpha, not from the colour's own alpha.
			targetColor.a = alpha[explorerCamera];
			if(showFrustum)
			{
				lineMesh.enabled = true;
				// Mathf.Lerp clamps t at 1. With fadeSpeed 10 and a 0.02 s frame, t is 0.2, so
				// alpha moves from 0 toward 0.4 and reaches 0.08 in one frame.
				targetColor.a = Mathf.Lerp(targetColor.a, color.a, fadeSpeed*deltaTime);
			}
			else
			{
				lineMesh.enabled = false;
				// The stored alpha keeps decaying while the mesh is disabled, so when the frustum
				// is shown again the fade starts from whatever value it had reached.
				targetColor.a = Mathf.Lerp(targetColor.a, 0, fadeSpeed*deltaTime);
			}
			
			// The faded alpha is stored for the next frame before the modifier is applied to
			// the drawn colour.
			alpha[explorerCamera] = targetColor.a;
			targetColor.a *= alphaModifier;
			lineMesh.SetColorForAllVertices(targetColor);
			
			lineMesh.PostCameraUpdate(explorerCamera);
		}

		public override void Show()
		{
    		lineMesh.enabled = true;
		}

		public override void Hide()
		{
    		lineMesh.enabled = false;
		}

		/// <summary>
		/// Only the managed cleanup is guarded by disposed; base.Dispose is still reached on every
		/// call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{
					_colorControl = null;
					_alphaModifierControl = null;
					alpha = null;
					if(lineMesh != null)
						lineMesh.Dispose();
					lineMesh = null;
				}
			}
            base.Dispose(disposing);
		}
	}
}
