// Stands in for Astronomy.SunCalculator, a third-party sunrise/sunset helper: a small replacement
// written from its caller, DayTimeColorManager. The sunrise equation (solar anomaly, equation of
// centre, declination, hour angle at -0.833 degrees altitude); longitude east and latitude north positive.
using System;

namespace Astronomy {

	public class SunCalculator {

		const double Rad = Math.PI / 180.0;
		double longitude, latitude, clockHours;

		// The clock is the time zone whose meridian is timeZoneLongitude (15 degrees an hour, 0 = UTC),
		// plus one hour with summer time.
		public SunCalculator (double longitude, double latitude, double timeZoneLongitude, bool useSummerTime) {
			this.longitude = longitude;
			this.latitude = latitude;
			clockHours = timeZoneLongitude / 15.0 + (useSummerTime ? 1.0 : 0.0);
		}

		public DateTime CalculateSunRise (DateTime dateTime) { return Calculate(dateTime, -1); }

		public DateTime CalculateSunSet (DateTime dateTime) { return Calculate(dateTime, 1); }

		// Both times belong to the place's own solar day of dateTime.Date (around its local noon), given as
		// dateTime.Date plus clock hours that may be below 0 or above 24 (UTC sunset at Buenos Aires is
		// about 23:08, in Los Angeles after 24:00), so sunrise < sunset and their difference is the day
		// length. Polar night gives sunrise = sunset = noon; polar day sunrise and sunset 12 h either side.
		DateTime Calculate (DateTime dateTime, int side) {
			DateTime date = dateTime.Date;
			double n = (date - new DateTime(2000, 1, 1)).Days;	// days from J2000 (noon to noon)
			double j = n - longitude / 360.0;
			double m = (357.5291 + 0.98560028 * j) % 360.0;
			double c = 1.9148 * Math.Sin(m * Rad) + 0.02 * Math.Sin(2 * m * Rad) + 0.0003 * Math.Sin(3 * m * Rad);
			double lambda = (m + c + 180.0 + 102.9372) % 360.0;
			double transit = j + 0.0053 * Math.Sin(m * Rad) - 0.0069 * Math.Sin(2 * lambda * Rad);
			double sinDecl = Math.Sin(lambda * Rad) * Math.Sin(23.4397 * Rad);
			double cosDecl = Math.Sqrt(1.0 - sinDecl * sinDecl);
			double cosHour = (Math.Sin(-0.833 * Rad) - Math.Sin(latitude * Rad) * sinDecl) / (Math.Cos(latitude * Rad) * cosDecl);
			double hourAngle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosHour))) / Rad;
			double hours = 12.0 + (transit - n) * 24.0 + side * hourAngle / 15.0 + clockHours;
			return date.AddHours(hours);
		}
	}
}
