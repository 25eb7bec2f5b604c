/*
 * Holds the rotor selection state behind a Caliburn.Micro view: foil type, wave height, rotor
 * diameter and a status text. Each FlowratesChanged message updates the minimum and maximum flow.
 * CalculateMinMaxDiameters turns those flows into diameter bounds by solving CalcActualVelocity
 * against velocity limits with SecantMethod, and CalculateRecommendedDiameters then rebuilds
 * RotorDiameter and picks a selection. Choosing a foil replaces the allowed wave heights and their
 * pictures, resets the wave index and recomputes FoilStatus. Each diameter selection that passes
 * the range check is published as DiameterChanged through the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using ZalmeVia.Models;
using Caliburn.Micro;
using ZalmeVia.Events;
using ZalmeVia.Properties;
using ARotor;

namespace ZalmeVia.ViewModels
{
	/// <summary>
	/// The DataMember orders make the serializer set WaveHeight first, then SelectedFoilIndex, then
	/// SelectedWaveIndex, so each index setter finds a list to look up.
	/// </summary>
	[DataContract]
	[Export(typeof(RotorParametersViewModel))]
	public class RotorParametersViewModel : PropertyChangedBase, IShell, IHandle<FlowratesChanged>
	{
		private readonly IEventAggregator events;

		/// <summary>
		/// Last flow message received; the working limits derived from it are kept in flowratemin
		/// and flowratemax.
		/// </summary>
		private FlowratesChanged flowratesChanged;
		private double flowratemin;
		private double flowratemax;

		/// <summary>
		/// Filled by CalculateMinMaxDiameters: the optimal pair decides IsInRange through
		/// GoodVelocity, and the extended pair bounds the offered list.
		/// </summary>
		private double D_min_optimal;
		private double D_max_optimal;
		private double D_min_extended;
		private double D_max_extended;

		/// <summary>
		/// Offered diameters, kept in ascending order by CalculateRecommendedDiameters and by the
		/// SelectedRotorDiameter setter.
		/// </summary>
		private List<DiameterModel> rotorDiameter = new List<DiameterModel>();
		private List<string> waveHeight;

		/// <summary>
		/// H2 is in the wave list of the default AL foil, so the constructor keeps it as the
		/// starting wave.
		/// </summary>
		private string selectedWaveHeight = WaveType.H2.GetDescription();
		private int selectedRotorDiameter;
		private string selectedFoilType = ARotor.FoilType.AL.GetDescription();

		private int selectedFoilIndex;
		private int selectedWaveIndex;

		private string foilStatus;

		/// <summary>
		/// Foil pictures in the same order as the FoilType list, whose positions SelectedFoilIndex
		/// and SetStatus use.
		/// </summary>
		private List<Viewbox> foilTypes = new List<Viewbox>()
		{
			(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/FoilType/AL.xaml", UriKind.Relative)).Stream)),
			(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/FoilType/AZM.xaml", UriKind.Relative)).Stream)),
			(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/FoilType/AZ.xaml", UriKind.Relative)).Stream)),
			(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/FoilType/AH.xaml", UriKind.Relative)).Stream))
		};

		/// <summary>
		/// Replaced with the wave pictures of the selected foil by AllowWaveHeights.
		/// </summary>
		private List<Viewbox> waveHeights = new List<Viewbox>()
		{
		};

		[ImportingConstructor]
		public RotorParametersViewModel(IEventAggregator events)
		{
			this.events = events;
			// Subscribing first lets flow messages reach Handle.
			this.events.Subscribe(this);
			// Fills the wave lists for the default AL foil.
			AllowWaveHeights();
			// H2 sits at position 1 of the AL list, so the index becomes 1; its setter re-sends
			// the wave, and SetStatus with foil index 0 and position 1 sets FoilStatus to the
			// "produced" resource.
			SelectedWaveIndex = WaveHeight.IndexOf(SelectedWaveHeight);
		}


		[DataMember(EmitDefaultValue = false)]
		public List<DiameterModel> RotorDiameter
		{
			get { return this.rotorDiameter; }
			set
			{
				this.rotorDiameter = value;
				NotifyOfPropertyChange(() => RotorDiameter);
			}
		}

		[DataMember(Order = 0)]
		public List<string> WaveHeight
		{
			get { return this.waveHeight; }
			set
			{
				this.waveHeight = value;
				NotifyOfPropertyChange(() => WaveHeight);
				// Keeps the selected wave valid whenever the list is replaced.
				CheckSelectedWaveHeight();
			}
		}

		public List<string> FoilType
		{
			get
			{
				// Built anew on each read; positions 0 to 3 are AL, AZM, AZ and AH.
				return new List<string>()
				{
					ARotor.FoilType.AL.GetDescription(),
					ARotor.FoilType.AZM.GetDescription(),
					ARotor.FoilType.AZ.GetDescription(),
					ARotor.FoilType.AH.GetDescription()
				};
			}
		}

		[DataMember(EmitDefaultValue = false)]
		public int SelectedRotorDiameter
		{
			get { return this.selectedRotorDiameter; }
			set
			{
				// Rounds to the nearest 10, halves away from zero: 455 gives 45.5, then 46, then
				// 460.
				value = 10*(int) Math.Round(0.1*value, MidpointRounding.AwayFromZero);
				// A value outside the list's smallest and largest diameter is dropped with no
				// change notice, so the old selection stays.
				if (rotorDiameter.Count > 0)
				{
					if (this.RotorDiameter.Select(d => d.Diameter).Min() > value ||
						this.RotorDiameter.Select(d => d.Diameter).Max() < value)
					{
						return;
					}
				}

				if (this.rotorDiameter.Count == 0)
				{
					// With an empty list the selection is forced to 0, and 0 is still published.
					this.selectedRotorDiameter = 0;
				}
				else
				{
					this.selectedRotorDiameter = value;
					// A sorted copy lets a value between list entries join the list with its own
					// IsInRange flag: 460 among 400 and 500 gives 400, 460, 500.
					var diameters = new List<DiameterModel>(RotorDiameter);
					if (diameters.Where(d => d.Diameter == value).Count() == 0)
					{
						diameters.Add(new DiameterModel()
						{
							Diameter = value,
							IsInRange = GoodVelocity(value)
						});
						RotorDiameter = diameters.OrderBy(o => o.Diameter).ToList();
					}
				}

				// Every value that passes the range check is announced, even one equal to the old
				// selection.
				NotifyOfPropertyChange(() => SelectedRotorDiameter);
				PublishDiameterChanged();
			}
		}

		public string SelectedWaveHeight
		{
			get { return this.selectedWaveHeight; }
			set
			{
				this.selectedWaveHeight = value;
				NotifyOfPropertyChange(() => SelectedWaveHeight);
				// The status depends on the wave's position in the list, so it is recomputed on
				// each wave change.
				SetStatus();
			}
		}

		public string SelectedFoilType
		{
			get { return this.selectedFoilType; }
			set
			{
				this.selectedFoilType = value;
				NotifyOfPropertyChange(() => SelectedFoilType);
				// Replacing WaveHeight may move SelectedWaveHeight to the first entry of the new
				// list.
				AllowWaveHeights();
				SetStatus();
			}
		}

		[DataMember(Order = 1)]
		public int SelectedFoilIndex
		{
			get { return this.selectedFoilIndex; }
			set
			{
				// Stored before SelectedFoilType runs SetStatus, which switches on this index.
				this.selectedFoilIndex = value;
				NotifyOfPropertyChange(() => SelectedFoilIndex);
				// Throws for an index outside 0 to 3.
				this.SelectedFoilType = FoilType[value];
				// Reset only after the new wave list exists, so index 0 refers to that list.
				this.SelectedWaveIndex = 0;
			}
		}

		[DataMember(Order = 2)]
		public int SelectedWaveIndex
		{
			get { return this.selectedWaveIndex; }
			set
			{
				this.selectedWaveIndex = value;
				NotifyOfPropertyChange(() => SelectedWaveIndex);
				// The index must lie within WaveHeight, or the list indexer throws.
				this.SelectedWaveHeight = WaveHeight[value];
			}
		}

		/// <summary>
		/// Matches the selected foil by description; a description matching no foil leaves both
		/// lists unchanged. Each branch sets the names before the pictures.
		/// </summary>
		private void AllowWaveHeights()
		{
			if (SelectedFoilType == ARotor.FoilType.AL.GetDescription())
			{
				WaveHeight = new List<string>()
				{
					ARotor.WaveType.AL_M.GetDescription(),
					ARotor.WaveType.H2.GetDescription(),
					ARotor.WaveType.AL_XL.GetDescription(),
					ARotor.WaveType.AL_L.GetDescription(),
					ARotor.WaveType.AL_SL.GetDescription()
				};
				WaveHeights = new List<Viewbox>()
				{
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AL M.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AL L.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AL XL.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AL UL.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AL SL.xaml", UriKind.Relative)).Stream))

				};
				return;
			}
			if (SelectedFoilType == ARotor.FoilType.AH.GetDescription())
			{
				WaveHeight = new List<string>()
				{
					ARotor.WaveType.H2.GetDescription(),
					ARotor.WaveType.AL_XL.GetDescription()
				};
				WaveHeights = new List<Viewbox>()
				{
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AH L.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AH XL.xaml", UriKind.Relative)).Stream))
				};
				return;
			}
			if (SelectedFoilType == ARotor.FoilType.AZ.GetDescription())
			{
				WaveHeight = new List<string>()
				{
					ARotor.WaveType.H2.GetDescription(),
					ARotor.WaveType.AZ_ML.GetDescription()
				};
				WaveHeights = new List<Viewbox>()
				{
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AZ L.xaml", UriKind.Relative)).Stream)),
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AZ ML.xaml", UriKind.Relative)).Stream))
				};
				return;
			}
			if (SelectedFoilType == ARotor.FoilType.AZM.GetDescription())
			{
				WaveHeight = new List<string>()
				{
					ARotor.WaveType.H2.GetDescription()
				};
				WaveHeights = new List<Viewbox>()
				{
					(Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/WaveHeight/AZM L.xaml", UriKind.Relative)).Stream)),
				};
				return;
			}
		}

		private void CheckSelectedWaveHeight()
		{
			if (!WaveHeight.Contains(SelectedWaveHeight))
			{
				// FirstOrDefault gives null for an empty list.
				SelectedWaveHeight = WaveHeight.FirstOrDefault();
			}
		}

		public void Handle(FlowratesChanged newFlowRates)
		{
			this.flowratesChanged = newFlowRates;
			// Limits span winter supply and extract, widened by the summer flows in SummerMode:
			// winter 1000 and 1200 with summer 1500 and 900 gives 900 to 1500.
			this.flowratemax = Math.Max(flowratesChanged.SupplyFlowWinter, flowratesChanged.ExtractFlowWinter);
			this.flowratemin = Math.Min(flowratesChanged.SupplyFlowWinter, flowratesChanged.ExtractFlowWinter);
			if (flowratesChanged.SummerMode)
			{
				this.flowratemax = Math.Max(this.flowratemax, flowratesChanged.SupplyFlowSummer);
				this.flowratemax = Math.Max(this.flowratemax, flowratesChanged.ExtractFlowSummer);

				this.flowratemin = Math.Min(this.flowratemin, flowratesChanged.SupplyFlowSummer);
				this.flowratemin = Math.Min(this.flowratemin, flowratesChanged.ExtractFlowSummer);
			}
			CalculateRecommendedDiameters();
		}

		/// <summary>
		/// Calculates recommended rotor diameters based on flows entering
		/// </summary>
		private void CalculateRecommendedDiameters()
		{
			CalculateMinMaxDiameters(flowratemin, flowratemax);
			// Rounds the lower bound up to a hundred (437 gives 500), then raises it to at least
			// 400, or 100 when slaptas is set.
			int d_min_ext = (int) (100*Math.Ceiling(0.01*D_min_extended));
			

			if (Settings.Default.slaptas)
			{
				d_min_ext = Math.Max(100, d_min_ext);
			}
			else
			{
				d_min_ext = Math.Max(400, d_min_ext);
			}
			// Rounds the upper bound down to a hundred and caps it at 3000: 1287 gives 1200.
			int d_max_ext = (int) Math.Min(3000, 100*Math.Floor(0.01*D_max_extended));

			List<DiameterModel> diameters = new List<DiameterModel>();

			// Crossed bounds, such as 500 and 400, leave an empty list and selection 0.
			if (d_max_ext < d_min_ext)
			{
				this.RotorDiameter = diameters;
				this.SelectedRotorDiameter = 0;
				return;
			}

			if (Settings.Default.slaptas)
			{
				// Adds the lower bound rounded up to 10 before the hundreds (437 gives 440 before
				// 500); it is always below d_min_ext when different, so the list stays ascending.
				int d_extrema_min = 10*(int) Math.Ceiling(0.1*D_min_extended);
				if (d_extrema_min != d_min_ext)
				{
					diameters.Add(new DiameterModel()
					{
						Diameter = d_extrema_min,
						IsInRange = GoodVelocity(d_extrema_min)
					});
				}
			}

			// Hundred steps, both ends included: 500 to 1200 gives 8 entries.
			for (int i = d_min_ext; i <= d_max_ext; i += 100)
			{
				diameters.Add(new DiameterModel()
				{
					Diameter = i,
					IsInRange = GoodVelocity(i)
				});
			}

			if (Settings.Default.slaptas)
			{
				// Adds the upper bound rounded down to 10 after the hundreds (1287 gives 1280
				// after 1200).
				int d_extrema_max = 10*(int) Math.Floor(0.1*D_max_extended);
				if (d_extrema_max != d_max_ext)
				{
					diameters.Add(new DiameterModel()
					{
						Diameter = d_extrema_max,
						IsInRange = GoodVelocity(d_extrema_max)
					});
				}
			}


			this.RotorDiameter = diameters;

			if (RotorDiameter.Count == 0)
			{
				this.SelectedRotorDiameter = 0;
			}
			else if (RotorDiameter.Where(d => d.Diameter == SelectedRotorDiameter).Count() == 0)
			{
				if (RotorDiameter.Where(d => d.IsInRange).Count() > 0)
				{
					this.SelectedRotorDiameter = RotorDiameter.Where(d => d.IsInRange).FirstOrDefault().Diameter;
				}
				else
				{
					this.SelectedRotorDiameter = RotorDiameter.FirstOrDefault().Diameter;
				}
			}
			else
			{
				// Re-running the setter sends the change notice and DiameterChanged again for the
				// new list.
				this.SelectedRotorDiameter = this.SelectedRotorDiameter;
			}
		}

		// Coefficients of the quadratic used for the initial diameter estimate
		private const double quad_two_a = 1.999682781634342e-06;
		/// <summary>
		/// quad_four_a is twice quad_two_a and quad_b_squared is the square of quad_minus_b, so
		/// these act as 2a, 4a, −b, b² and c of a quadratic formula.
		/// </summary>
		private const double quad_four_a = 3.999365563268684e-06;
		private const double quad_minus_b = 4.67971163101753e-05;
		private const double quad_b_squared = 2.189970094948075e-09;
		private const double quad_c = 0.0193315578153572;

		/// <summary>
		/// Initial diameter estimate for the secant method
		/// </summary>
		/// <param name="area">Required area term</param>
		/// <param name="fallback">Diameter used when the quadratic has no real root</param>
		private static double InitialDiameter(double area, double fallback)
		{
			double radicand = quad_b_squared - quad_four_a*(quad_c - area);
			// Larger root of a·x² + b·x + (c − area) = 0; a radicand of zero or less returns the
			// fallback.
			return radicand > 0 ? (quad_minus_b + Math.Sqrt(radicand))/quad_two_a : fallback;
		}

		/// <summary>
		/// Calculates recommended rotor diameter using flowrates flowratemin -> flowratemax
		/// </summary>
		/// <param name="flowratemin">Min flowrate</param>
		/// <param name="flowratemax">Max flowrate</param>
		private void CalculateMinMaxDiameters(double flowratemin, double flowratemax)
		{
			// Extended: velocities 0.6 - 5 m/s 

			const double v_min = 0.6001;
			const double v_max = 4.9999;

			// The argument is the flow divided by 3600·v and by π/8, the bracket term
			// CalcActualVelocity needs to reach velocity v; the secant starts 10 either side of
			// the guess.
			double d_min_ext_init = InitialDiameter(flowratemin/(v_min*3600*Math.PI/8), 200);
			double d_max_ext_init = InitialDiameter(flowratemax/(v_max*3600*Math.PI/8), 60);

			// The lowest velocity at minimum flow gives the largest diameter and the highest
			// velocity at maximum flow the smallest, so these results go to D_max and D_min.
			D_max_extended = SecantMethod(x => CalcActualVelocity(x, flowratemin) - v_min, d_min_ext_init - 10, d_min_ext_init + 10, 1e-5, false);
			D_min_extended = SecantMethod(x => CalcActualVelocity(x, flowratemax) - v_max, d_max_ext_init - 10, d_max_ext_init + 10, 1e-5, false);
			D_max_extended = Math.Min(D_max_extended, 3000);
			D_min_extended = Math.Min(D_min_extended, 3000);
			// Both extended bounds are clamped to 100 to 3000.
			D_max_extended = Math.Max(D_max_extended, 100);
			D_min_extended = Math.Max(D_min_extended, 100);
			// Optimal: 1-3 m/s
			const double v_min2 = 1.0;
			const double v_max2 = 3.0;

			double d_min_opt_init = InitialDiameter(flowratemin/(v_min2*3600*Math.PI/8), 200);
			double d_max_opt_init = InitialDiameter(flowratemax/(v_max2*3600*Math.PI/8), 60);
			// The optimal pair is not clamped; only GoodVelocity reads it.
			D_max_optimal = SecantMethod(x => CalcActualVelocity(x, flowratemin) - v_min2, d_min_opt_init - 10, d_min_opt_init + 10, 1e-5, false);
			D_min_optimal = SecantMethod(x => CalcActualVelocity(x, flowratemax) - v_max2, d_max_opt_init - 10, d_max_opt_init + 10, 1e-5, false);
		}

		private bool GoodVelocity(double diameter)
		{
			// Strict bounds: a diameter equal to either optimal bound is out of range.
			if (diameter > D_min_optimal && diameter < D_max_optimal)
			{
				return true;
			}
			return false;
		}

		public void PublishDiameterChanged()
		{
			// Without an aggregator nothing is published.
			if (events == null) return;
			events.PublishOnUIThread(new DiameterChanged()
			{
				RotorDiameter = SelectedRotorDiameter
			});
		}

		public List<Viewbox> FoilTypes
		{
			get
			{
				return foilTypes;
			}
		}

		public string FoilStatus
		{
			get { return foilStatus; }
			set
			{
				foilStatus = value;
				NotifyOfPropertyChange(() => FoilStatus);
			}
		}


		public List<Viewbox> WaveHeights
		{
			get { return waveHeights; }
			set
			{
				waveHeights = value;
				NotifyOfPropertyChange(() => WaveHeights);
			}
		}

		private void SetStatus()
		{
			// Reads the "stopped", "produced" or "planning" text from the first merged resource
			// dictionary by foil index and wave position; an unmatched position leaves FoilStatus
			// unchanged.
			switch (SelectedFoilIndex)
			{
				case 0:
					// IndexOf gives −1 for a wave not in the list, which falls to default.
					switch (Array.IndexOf(WaveHeight.ToArray(), SelectedWaveHeight))
					{
						case 0:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["stopped"].ToString();
							break;
						case 1:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["produced"].ToString();
							break;
						case 2:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["produced"].ToString();
							break;
						case 3:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["stopped"].ToString();
							break;
						case 4:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["planning"].ToString();
							break;
						default:
							break;
					}
					break;

				case 1:
					FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["produced"].ToString();
					break;
				case 2:
					switch (Array.IndexOf(WaveHeight.ToArray(), SelectedWaveHeight))
					{
						case 0:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["produced"].ToString();
							break;

						case 1:
							FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["planning"].ToString();
							break;
						default:
							break;
					}
					break;
				case 3:
					FoilStatus = System.Windows.Application.Current.Resources.MergedDictionaries[0]["stopped"].ToString();
					break;

				default:
					break;
			}
		}

		public static double SecantMethod(Func<double, double> f,
										  double x1, double x2,
										  double epsilon, bool positiveOnly)
		{
			int N = 0;
			double y1 = f(x1);
			double y2 = f(x2);
			// Stops when |f| is at most epsilon; after 25 steps epsilon doubles each step,
			// loosening the tolerance until the loop ends.
			while (Math.Abs(y2) > epsilon)
			{
				// Secant step through the last two points.
				double x0 = x2 - (x2 - x1) * y2 / (y2 - y1);
				x1 = x2;
				x2 = x0;
				if (positiveOnly)
				{
					// Mirrors each new estimate to non-negative; the callers here pass false.
					x2 = Math.Abs(x2);
				}
				y1 = y2;
				y2 = f(x2);
				N++;
				if (N > 25)
					epsilon *= 2.0;
			}
			return x2;
		}


		private double CalcActualVelocity(double D, double q)
		{
			double D_c;
			// The diameter is reduced by 4, 6 or 10 depending on its size band before the area is
			// computed.
			if (D < 800) D_c = D - 4;
			else if (D < 2200) D_c = D - 6;
			else D_c = D - 10;

			double flowarea;
			// Half of the ring between D_c and a size-dependent inner diameter, both scaled by
			// 0.001.
			if (D < 600) flowarea = (Math.PI / 8) * (Math.Pow(0.001 * D_c, 2) - Math.Pow(0.05, 2));
			else if (D < 1200) flowarea = (Math.PI / 8) * (Math.Pow(0.001 * D_c, 2) - Math.Pow(0.09, 2));
			else if (D < 1700) flowarea = (Math.PI / 8) * (Math.Pow(0.001 * D_c, 2) - Math.Pow(0.17, 2));
			else flowarea = (Math.PI / 8) * (Math.Pow(0.001 * D_c, 2) - Math.Pow(0.23, 2));

			// Dividing by 3600 turns an hourly flow into a per-second one: D 500 and q 1000 give
			// area 0.0956 and velocity about 2.9.
			return (q/(3600*flowarea));
		}
	}
}
